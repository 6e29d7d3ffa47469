/*
 * Result codes for a timestamp operation: success, invalid response or error.
 */
namespace Util
{
    public enum TimestampOperationStatus
    {
        Success = 0,
        InvalidResponse = 1,
        Error = 2
    }

}
