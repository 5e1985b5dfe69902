// Stands in for Android launching the app: it creates the activity marked MainLauncher = true,
// runs its OnCreate, and keeps the app running until Enter is pressed or standard input ends.
using System;
using System.Linq;
using System.Reflection;
using Android.App;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Type launcher = Assembly.Load("RoboDst.Droid").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(launcher);
            typeof(Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(activity, new object[] { null });
            Console.ReadLine();
        }
    }
}
