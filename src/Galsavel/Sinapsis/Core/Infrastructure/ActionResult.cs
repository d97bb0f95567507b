/*
 * Returns an operation's T value with a message and its TypeResult.
 */
namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public class ActionResult<T>
    {
        public string Message { get; set; }

        public TypeResult type { get; set; }

        public T result { get; set; }
    }
}
