using System.Text;
using System.Threading.Tasks;
using Obtavik.DesktopConnector.Common.Configuration;

namespace System.IO.Pipes
{
    public static class PipeStreamExtension
    {
        #region -- Public extension methods --

        public static void SafeDispose(this PipeStream pipeStream)
        {
            if (pipeStream == null) return;

            try
            {
                pipeStream.Close();

                pipeStream.Dispose();
            }
            //The Pipes is already closed or disposed.
            catch (Exception) { }
        }

        public static void SendMessage(this PipeStream pipeStream, string message)
        {
            if (!pipeStream.IsConnected)
                throw new InvalidOperationException("PipeStream is not connected");
            if (pipeStream.IsAsync)
                throw new InvalidOperationException("PipeStream is asynchronous");

            switch (Config.PIPEMESSAGEMODE)
            {
                case PipeMessageMode.Native:
                    //Convert the message into a byte array and send it.
                    var buffer = Encoding.UTF8.GetBytes(message ?? string.Empty);
                    pipeStream.Write(buffer, 0, buffer.Length);
                    break;
                case PipeMessageMode.StreamString:
                    WriteStreamString(pipeStream, message);
                    break;
                default:
                    throw new ArgumentException($"Invalid ReadMode: {pipeStream.ReadMode}");
            }
            try
            {
                pipeStream.WaitForPipeDrain();
            }
            catch (PlatformNotSupportedException)
            {
                // Mono cannot wait for the reader; the message is written all the same
            }
        }

        public static async Task SendMessageAsync(this PipeStream pipeStream, string message)
        {
            if (!pipeStream.IsConnected)
                throw new InvalidOperationException("PipeStream is not connected");
            if (!pipeStream.IsAsync)
                throw new InvalidOperationException("PipeStream is not asynchronous");

            switch (Config.PIPEMESSAGEMODE)
            {
                case PipeMessageMode.StreamString:
                    await pipeStream.WriteStreamStringAsync(message);
                    break;
                case PipeMessageMode.Native:
                    //Convert the message into a byte array and send it .
                    var buffer = Encoding.UTF8.GetBytes(message ?? string.Empty);
                    await pipeStream.WriteAsync(buffer, 0, buffer.Length);
                    break;
                default:
                    throw new ArgumentException($"Invalid ReadMode: {pipeStream.ReadMode}");
            }
        }

        public static string ReadMessage(this PipeStream pipeStream, int bufferSize = 256)
        {
            //Validate the stream
            if (!pipeStream.IsConnected)
                throw new InvalidOperationException("PipeStream is not connected");
            if (!pipeStream.IsAsync)
                throw new InvalidOperationException("PipeStream is not asynchronous");

            var decoder = Encoding.UTF8.GetDecoder();
            var stringBuilder = new StringBuilder();
            var buffer = new byte[bufferSize];
            var charBuffer = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];

            switch (Config.PIPEMESSAGEMODE)
            {
                case PipeMessageMode.Native:
                    //This loop allows very large messages to be received over the PipesStream.
                    do
                    {
                        //Receive a buffer load of data and convert it to UTF8.
                        var bytesRead = pipeStream.Read(buffer, 0, buffer.Length);

                        //If we have some bytes from the buffer convert them to chars and append them the string builder.
                        var characters = decoder.GetChars(buffer, 0, bytesRead, charBuffer, 0);
                        if (characters > 0)
                            stringBuilder.Append(charBuffer, 0, characters);
                    } while (!pipeStream.IsMessageComplete);

                    return stringBuilder.ToString();
                case PipeMessageMode.StreamString:
                    return ReadStreamString(pipeStream);
                default:
                    throw new ArgumentException($"Invalid ReadMode: {pipeStream.ReadMode}");
            }
        }

        public static async Task<string> ReadMessageAsync(this PipeStream pipeStream, int bufferSize = 256)
        {
            //Validate the stream
            if (!pipeStream.IsConnected)
                throw new InvalidOperationException("PipeStream is not connected");
            if (!pipeStream.IsAsync)
                throw new InvalidOperationException("PipeStream is not asynchronous");

            var decoder = Encoding.UTF8.GetDecoder();
            var stringBuilder = new StringBuilder();
            var buffer = new byte[bufferSize];
            var charBuffer = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];

            switch (Config.PIPEMESSAGEMODE)
            {
                case PipeMessageMode.Native:
                    //This loop allows very large messages to be received over the PipesStream.
                    do
                    {
                        //Receive a buffer load of data and convert it to UTF8.
                        var bytesRead = await pipeStream.ReadAsync(buffer, 0, buffer.Length);

                        //If we have some bytes from the buffer convert them to chars and append them the string builder.
                        var characters = decoder.GetChars(buffer, 0, bytesRead, charBuffer, 0);
                        if (characters > 0)
                            stringBuilder.Append(charBuffer, 0, characters);
                    } while (!pipeStream.IsMessageComplete);

                    return stringBuilder.ToString();
                case PipeMessageMode.StreamString:
                    return await pipeStream.ReadStreamStringAsync();
                default:
                    throw new ArgumentException($"Invalid ReadMode: {pipeStream.ReadMode}");
            }
        }
        #endregion

        #region -- Read/Write StreamString --

        public static string ReadStreamString(this Stream stream)
        {
            var length = 0;
            var high = stream.ReadByte();
            var low = stream.ReadByte();
            if (high < 0 || low < 0)
                throw new EndOfStreamException();
            length = high * 256 + low;

            var buffer = new byte[length];
            var offset = 0;
            while (offset < length)
            {
                var bytesRead = stream.Read(buffer, offset, length - offset);
                if (bytesRead == 0)
                    throw new EndOfStreamException();
                offset += bytesRead;
            }

            return Encoding.UTF8.GetString(buffer);
        }

        public static async Task<string> ReadStreamStringAsync(this Stream stream)
        {
            var length = 0;
            length = await stream.ReadByteAsync();
            length *= 256;
            length += await stream.ReadByteAsync();

            var buffer = new byte[length];
            var offset = 0;
            while (offset < length)
            {
                var bytesRead = await stream.ReadAsync(buffer, offset, length - offset);
                if (bytesRead == 0)
                    throw new EndOfStreamException();
                offset += bytesRead;
            }

            return Encoding.UTF8.GetString(buffer);
        }

        public static async Task<byte> ReadByteAsync(this Stream stream)
        {
            var buffer = new byte[1];
            if (await stream.ReadAsync(buffer, 0, 1) == 0)
                throw new EndOfStreamException();
            return buffer[0];
        }

        private static byte[] CreateStreamStringBuffer(string value)
        {
            // Get the bytes from the string
            var out_buffer = Encoding.UTF8.GetBytes(value);
            var length = out_buffer.Length;
            if (length > 0xFFFF)
                throw new ArgumentException("Message is too long for a StreamString", nameof(value));

            // Create the Streamstring preambled buffer 
            var bufferToSend = new byte[length + 2];

            // Write the pre-amble into the send buffer
            bufferToSend[0] = (byte)(length / 0x100);
            bufferToSend[1] = (byte)(length & 0xFF);

            // Followed by the message
            Array.Copy(out_buffer, 0, bufferToSend, 2, out_buffer.Length);

            return bufferToSend;
        }


        public static int WriteStreamString(this Stream stream, string value)
        {
            var bufferToSend = CreateStreamStringBuffer(value);

            // Write to the stream.
            stream.Write(bufferToSend, 0, bufferToSend.Length);
            stream.Flush();

            // Return length of message just sent
            return bufferToSend.Length;
        }

        /// <summary>
        /// Write a StreamString to a stream
        /// </summary>
        /// <param name="stream">Stream to write to</param>
        /// <param name="value">String containing message to send to listener</param>
        /// <returns>
        /// Returns the length of the message in bytes used in the transaction.
        /// This will be the length of the <paramref name="value"/> string, plus 2 bytes sent as a pre-amble
        /// used to communicate the length of the message.
        /// </returns>
        public static async Task<int> WriteStreamStringAsync(this Stream stream, string value)
        {
            var bufferToSend = CreateStreamStringBuffer(value);

            // Write to the stream.
            await stream.WriteAsync(bufferToSend, 0, bufferToSend.Length);
            stream.Flush();

            // Return length of message just sent
            return bufferToSend.Length;
        }
        #endregion
    }
}
