// The resource ids that the app uses, as the Android build generates them from Resources/.
namespace RoboDst.Droid
{
    public partial class Resource
    {
        public partial class Layout
        {
            public const int Tabbar = 0x7f0b0000;
            public const int Toolbar = 0x7f0b0001;
        }

        public partial class Raw
        {
            public const int beep1 = 0x7f0e0000;
        }
    }
}
