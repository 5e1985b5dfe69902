/*
 * Declares a disposable reader with synchronous and asynchronous string reads and last-error text.
 */
namespace RoboDst
{
    using System;
    using System.Threading.Tasks;

    public interface IReadData : IDisposable
    {
        Task<string> ReadDataAsync();
        string ReadData();
        string GetLastErrorText();
    }
}
