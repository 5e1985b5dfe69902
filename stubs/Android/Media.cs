// Stand-in for Mono.Android's MediaPlayer: it plays nothing aloud, but prints "beep: FILE" and
// completes once the clip's length has passed.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        private readonly string _file;
        private readonly int _milliseconds;
        private bool _stopped;

        private MediaPlayer(string file)
        {
            _file = file;
            // A canonical WAV header holds the byte rate at offset 28 and the data size at 40.
            byte[] header = new byte[44];
            using (FileStream stream = File.OpenRead(file))
            {
                stream.ReadExactly(header);
            }
            _milliseconds = (int)(BitConverter.ToInt32(header, 40) * 1000L / BitConverter.ToInt32(header, 28));
        }

        public event EventHandler Completion;

        public bool Looping { get; set; }

        /// <summary>
        /// The raw resource whose id the app's Resource.Raw holds, from Resources/raw beside the
        /// program; null when there is none, as on Android.
        /// </summary>
        public static MediaPlayer Create(Content.Context context, int resid)
        {
            string name = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(MediaPlayer).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .Where(t => t.Name == "Raw" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields())
                .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == resid)?.Name;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "raw");
            string file = name == null || !Directory.Exists(folder) ? null : Directory.GetFiles(folder, name + ".*").FirstOrDefault();
            return file == null ? null : new MediaPlayer(file);
        }

        public void Start()
        {
            _stopped = false;
            Console.WriteLine("beep: " + Path.GetFileName(_file));
            Task.Delay(_milliseconds).ContinueWith(t =>
            {
                if (!_stopped)
                {
                    Completion?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        public void Stop()
        {
            _stopped = true;
        }

        public void Release()
        {
            Stop();
        }
    }
}
