/*
 * Success is the default value, so an ActionResult whose type is never set reads as Success.
 */
namespace Galsavel.Sinapsis.Core.Infrastructure
{
    public enum TypeResult
    {
        Success,
        Fail
    }
}
