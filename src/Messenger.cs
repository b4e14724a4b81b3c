/*
 * Sends one-way text messages between processes over local named pipes. SendMessageAsync connects
 * to a pipe, writes the message and closes; closing ends the stream, which lets the receiver's
 * ReadToEndAsync complete. StartListeningAsync serves one client at a time in an endless loop and
 * hands each whole message to a callback. Both methods are async void, so their exceptions never
 * reach the caller. Instead they are raised through the static SendMessageException event, with
 * the pipe name as sender.
 */
using System;
using System.IO;
using System.IO.Pipes;

namespace LordsMonitor
{
    public class MessengerExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }

        public MessengerExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }        
    }
     
    public class MessageServer
    {
        public delegate void SendMessageExceptionEventHandler(object sender, MessengerExceptionEventArgs e);

        public static event SendMessageExceptionEventHandler SendMessageException;

        /// <summary>
        /// "." names the local machine in a pipe path.
        /// </summary>
        public const string LOCAL_SERVER = ".";
        private const int DEFAULT_TIME_OUT = 2000;        // 2 seconds

        public static void SendAppMessage(string message)
        {
            SendMessageAsync("lm-app", message);
        }

        public static async void SendMessageAsync(string pipeName, string message)
        {
            try
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(MessageServer.LOCAL_SERVER,
                        pipeName, PipeDirection.Out, PipeOptions.Asynchronous))
                using (StreamWriter stream = new StreamWriter(pipe))
                {
                    // Connect blocks the calling thread. If no server accepts within 2000 ms it
                    // throws, and the error goes to the event.
                    pipe.Connect(DEFAULT_TIME_OUT);
                    await stream.WriteAsync(message);
                }
            }
            catch (Exception ex)
            {
                OnSendMessageException(pipeName, new MessengerExceptionEventArgs(ex));
            }
        }

        protected static void OnSendMessageException(object sender, MessengerExceptionEventArgs e)
        {
            // With no subscribers, the failure is dropped.
            SendMessageException?.Invoke(sender, e);
        }

        public static async void StartListeningAsync(string pipeName, Action<string> messageRecieved)
        {
            try
            {
                while (true)
                    using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName,
                        PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                    {
                        // Blocks synchronously until a client connects.
                        pipe.WaitForConnection();

                        using (StreamReader streamReader = new StreamReader(pipe))
                        {
                            // Holds everything the client wrote before it closed the pipe.
                            string message = await streamReader.ReadToEndAsync();
                            messageRecieved?.Invoke(message);
                        }

                        if (pipe.IsConnected)
                            pipe.Disconnect();
                    }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop, so listening stops for good.
                OnSendMessageException(pipeName, new MessengerExceptionEventArgs(ex));
            }
        }
    }
}
