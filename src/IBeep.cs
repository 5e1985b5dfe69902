/*
 * Declares an asynchronous beep operation whose task yields a boolean result.
 */
using System.Threading.Tasks;

namespace RoboDst
{
    public interface IBeep
    {
        Task<bool> PlayBeepAsync();
    }
}
