/*
 * Codes for the read or write direction (0 or 1) and for the message kind, numbered 1 for recipe
 * up to 7 for firmwareActivate.
 */
namespace Tone.Machine.New
{
    internal enum ReadWriteRequest
    {
        read,
        write
    }

    internal enum MessageRequest
    {
        recipe = 1,
        parameter,
        streaming,
        firmwareUpdateRequest,
        firmwareData,
        firmwareCheck,
        firmwareActivate
    }
}
