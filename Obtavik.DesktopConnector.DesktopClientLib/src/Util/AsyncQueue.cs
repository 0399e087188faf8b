using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Obtavik.DesktopConnector.DesktopClientLib.Util
{
    /// <summary>
    /// A queue whose reader waits without blocking until an item arrives
    /// </summary>
    public class AsyncQueue<T>
    {
        private readonly ConcurrentQueue<T> _items = new ConcurrentQueue<T>();
        private readonly SemaphoreSlim _count = new SemaphoreSlim(0);

        public void Enqueue(T item)
        {
            _items.Enqueue(item);
            _count.Release();
        }

        /// <summary>
        /// The next item; the default value when the wait is cancelled
        /// </summary>
        public async Task<T> DequeueAsync(T defaultValue, CancellationToken cancellationToken)
        {
            try
            {
                await _count.WaitAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (System.OperationCanceledException)
            {
                return defaultValue;
            }
            T item;
            return _items.TryDequeue(out item) ? item : defaultValue;
        }
    }
}
