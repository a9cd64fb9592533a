/*
 * Reads pressure frames from a serial sensor mat. Start opens the port, hooks DataReceived and
 * sends RECORD. The handler splits the byte stream at a two-byte end marker, carries partial
 * frames across reads in holdBuffer, and hands each complete frame to its own thread. ProcessFrame
 * decodes it into a 96 by 96 grid of 8 by 8 tiles and raises NewFrameEvent. Stop sends STOP and
 * closes the port, with isStopping keeping the handler out.
 */
using ForcePlatform.Models;
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace ForcePlatform.Devices
{
    #nullable disable
    public class DeviceFootX : PlataformDevice
    {                                  
        private SerialPort serialPort;           
        private readonly byte[] recordCmd = Encoding.ASCII.GetBytes("RECORD");
        private readonly byte[] stopCmd = Encoding.ASCII.GetBytes("STOP");         
        private readonly byte[] endFrameCmd = new byte[2] { 0xEF, 0xEF };             
        private readonly byte[] readBuffer = new byte[100000];
        /// <summary>
        /// Holds the bytes of the frame still being received; bufferLeng counts them and survives
        /// between DataReceived calls.
        /// </summary>
        private readonly byte[] holdBuffer = new byte[100000];        
        private readonly object serialLock = new object();
        private int bufferLeng = 0;        
        private const ushort THRESHOLD = 10;
        private volatile bool isStopping = false;

        public class FrameBuffer
        {
            public byte[] Buffer { get; set; } = null;
            public DateTime TimeStamp { get; set; } = DateTime.Now;
        }

        public DeviceFootX(string port)
        {
            Name = "FootX";
            DeviceType = DeviceFactory.DEVICE_TYPES.FootX;


            // Timeouts of -1 make reads and writes block without limit; DataReceived fires once at
            // least 1000 bytes wait in the input buffer.
            serialPort = new SerialPort(
                    port,                    // puerto (ej: "COM3" o "/dev/ttyACM0")                                                            
                    6000000,                        // baudrate (USB CDC ignora este valor)                                         
                    Parity.None,
                    8,
                    StopBits.One
                )
            {
                ReceivedBytesThreshold = 1000,
                Handshake = Handshake.RequestToSend,             
                RtsEnable = false,
                DtrEnable = false,
                ReadTimeout = -1,      // bloqueo infinito
                WriteTimeout = -1
                
            };

            
        }

       

        public override bool Start()
        {
            if (serialPort.IsOpen)
            { 
                serialPort.Close();
                Thread.Sleep(1000);
            }

            // Quita el de un arranque anterior, para no quedar suscrito dos veces
            serialPort.DataReceived -= DataReceivedHandler;
            serialPort.DataReceived += DataReceivedHandler;
            serialPort.Open();

            IsRecording = true;

            // Reset before RECORD is sent, so bytes left from an earlier run do not prefix the
            // first frame.
            bufferLeng = 0;
            serialPort.Write(recordCmd, 0, recordCmd.Length);

            return true;
        }



        public override bool Stop()
        {
            if (!serialPort.IsOpen)
            {
                IsRecording = false;
                return true;
            }

            try
            {
                // Set before STOP is written, so the handler returns early instead of parsing
                // bytes that arrive while the port closes.
                isStopping = true;

                // al detenerse detenemos la captura
                serialPort.Write(stopCmd, 0, stopCmd.Length);
                Thread.Sleep(200);

                serialPort.Close();                

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al cerrar el puerto: " + ex.Message);
                // STOP no llegó: el fallo se informa
                return false;
            }
            finally
            {
                // El manejador se suelta tanto si STOP llegó como si no
                serialPort.DataReceived -= DataReceivedHandler;
                isStopping = false;
                IsRecording = false;
            }
            return true;
        }



        private void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e)
        {
            if (isStopping || !serialPort.IsOpen)
                return;

            lock (serialLock) 
            {

            try
            {
                // Takes whatever is waiting, up to 100000 bytes. A read can end in the middle of a
                // frame, and holdBuffer carries that part over.
                int bytesRead = serialPort.Read(readBuffer, 0, readBuffer.Length);
         
                int i = 0;

                while (i < bytesRead)
                {
                    // acumular en holdBuffer hasta el segundo byte del marcador; el primero ya está
                    // en holdBuffer, aunque llegara en la lectura anterior
                    while (i < bytesRead &&
                           !(readBuffer[i] == endFrameCmd[1] &&
                           bufferLeng > 0 &&
                           holdBuffer[bufferLeng - 1] == endFrameCmd[0]))
                    {
                        // trama sin marcador demasiado larga: se descarta
                        if (bufferLeng >= holdBuffer.Length)
                            bufferLeng = 0;

                        holdBuffer[bufferLeng++] = readBuffer[i];
                        i++;
                    }

                    // si encontramos marcador
                    if (i < bytesRead)
                    {
                        byte[] frameBytes = new byte[bufferLeng - 1];
                        Array.Copy(holdBuffer, frameBytes, bufferLeng - 1);
                        i += 1; // saltar el segundo byte del marcador
                        bufferLeng = 0;

                        // Each frame is decoded on a new thread, so NewFrameEvent is raised off
                        // the serial thread and frames can reach subscribers out of order.
                        var tPlatform = new Thread(ProcessFrame);
                        
                        // TimeStamp defaults to the moment the end marker was handled here, and
                        // ProcessFrame copies it into the frame.
                        tPlatform.Start(new FrameBuffer { Buffer = frameBytes });
                        
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error en DataReceived: " + ex.Message);
            }

            }
        }


        private void ProcessFrame(object state)
        {
            FrameBuffer frameBuffer = (FrameBuffer)state;

            // Frames that do not start with the two-byte header pair are dropped without an event.
            if (frameBuffer.Buffer == null || frameBuffer.Buffer.Length < 2 ||
                frameBuffer.Buffer[0] != 0xfe || frameBuffer.Buffer[1] != 0xfe)
            {
                return;
            }
            
            FrameModel frame = new FrameModel() { Data = new ushort[Rows, Columns], TimeStamp = frameBuffer.TimeStamp};
                    
            // Each block starts with a marker pair and a little-endian column number. The loop
            // stops at the first position without the marker, and its own i += 2 skips two more
            // bytes after each data block.
            for (int i = 2; i + 1 < frameBuffer.Buffer.Length && frameBuffer.Buffer[i] == 0xdc && frameBuffer.Buffer[i + 1] == 0xdc; i += 2)
            {

                i += 2;

                if (i + 3 >= frameBuffer.Buffer.Length)
                    break;

                // The wire number minus one: wire 14 gives nCol 13, and wire 0 wraps to 65535,
                // which the bounds check below then skips.
                ushort nCol = (ushort)(frameBuffer.Buffer[i] + (frameBuffer.Buffer[i + 1] << 8) - 1);

                i += 2;

                // Only the pair CD CD marks an empty block; a first reading such as 205 has 0xCD
                // in one byte alone.
                if (!(frameBuffer.Buffer[i] == 0xcd && frameBuffer.Buffer[i + 1] == 0xcd))
                {
                    if (i + 128 > frameBuffer.Buffer.Length)
                        break;

                    if (nCol / 12 * 8 + 8 > frame.Data.GetLength(1))
                    {
                        i += 128;
                        continue;
                    }

                    for (int j = 0; j < 128; j += 2)
                    {
                        ushort val = (ushort)(frameBuffer.Buffer[i + j] + (frameBuffer.Buffer[i + j + 1] << 8));

                        // Each block of 64 values fills an 8 by 8 tile. nCol % 12 picks the tile
                        // row and nCol / 12 the tile column, and value k = j / 2 lands at row
                        // offset k / 8 and column offset k % 8. For nCol 13 and k 10 that is row
                        // 9, column 10. Readings below THRESHOLD are stored as 0.
                        frame.Data[nCol % 12 * 8 + j / 16, nCol / 12 * 8 + (j / 2) % 8] = val < THRESHOLD ? (ushort)0 : val;

                    }

                    i += 128;
                }

            }

            OnNewFrameEvent(frame);
        }

    } // DeviceFootX
    #nullable restore

}
