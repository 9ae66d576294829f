/*
 * Signals a failed connection, handshake, read or unexpected device reply, and carries no message.
 */
using System;

namespace Tone.Machine.New
{
public class ConnectionLostException : Exception
    {
        public ConnectionLostException()
        {
        }
    }
}
