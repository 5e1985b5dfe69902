/*
 * Plays a bundled beep sound through a new MediaPlayer on each call and is registered with the
 * Forms DependencyService for IBeep. The returned task finishes only when the sound's Completion
 * event fires.
 */
using Android.Media;

using RoboDst.Droid;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

// https://forums.xamarin.com/discussion/17800/mediaplayer-opens-only-one-time-android

[assembly: Dependency(typeof(PlayBeepDroid))]
namespace RoboDst.Droid
{
    public class PlayBeepDroid : IBeep, IDisposable
    {
        MediaPlayer player;

        public PlayBeepDroid()
        {

        }
        async Task<bool> IBeep.PlayBeepAsync()
        {
            var tcs = new TaskCompletionSource<bool>();

            // A player left over from a call whose sound has not finished is stopped and disposed
            // before a new one is made.
            if (player is { })
            {
                player.Stop();
                player.Dispose();
            }

            player = MediaPlayer.Create(Android.App.Application.Context,
                                        Resource.Raw.beep1);
            // Releasing the player and clearing the field here lets the next call skip the stop
            // step.
            player.Completion += (sender, e) => {
                player.Release();
                player = null;
                tcs.SetResult(true);
            };

            player.Looping = false;
            player.Start();
            return await tcs.Task;
        }

        public void Dispose()
        {
            if (player is { })
            {
                player.Dispose();
            }
        }

    }
}
