/*
 * Buffer contract that queues messages and later sends the pending ones, both asynchronously.
 */
using System.Threading.Tasks;

namespace DRASATOR.BusinessModel.Tracking
{
  public interface IMessageBuffer<in T>
  {
    Task QueueMessageAsync(T message);

    Task SendPendingMessagesAsync();
  }
}
