using System;
using System.IO.Ports;
using System.Collections.Generic;
using RE434_Manager.Logic.Security;

namespace RE434_Manager
{
    #region SerialCommunication
    /// <summary>
    /// Frames a 434 MHz receiver link: every byte is bit-inverted on the wire, frames start with
    /// two init bytes, and transmissions are paced by minimum gaps after receiving and after
    /// sending.
    /// </summary>
    public class SerialCommunication : IDisposable
    {
        #region Public properties
        public SerialPort SerialPort { get; set; }
        public ReceiverMode CurrentReceiverMode { get { return currentMode; } }
        #endregion

        // Stałe
        private readonly int rxTimeout = 100;   // timeout między bajtami w ramce danych
        private readonly byte initByte = 0xC0;  // inicjalizacja ramki danych
        private readonly int txDelay = 500;     // minimalny odstęp po nadaniu ramki
        private readonly int rxToTxDelay = 30;  // minimalny odstęp pomiędzy odebraniem a nadaniem danych
         
        // potwierdzenie prawidłowo przetworzonej ramki
        private readonly byte confirmByte = 0xF0;

        // Zmienne
        private long nextAllowedTx = Environment.TickCount; // kontrola minimalnego odstępu przed nadaniem ramki
        private List<byte> rxBuffer;            // bufor odbiorczy
        private long lastReceivedTransmission;  // kontrola minimalnego odstępu pomiędzy rxBufferami
        private long lastConfirmedTransmission; // kontrola minimalnego odstępunpomiędzy potwierdzeniami

        // Tryb pracy
        private ReceiverMode currentMode = ReceiverMode.Daimonion;

        // Flaga wstrzymania odbioru danych
        private bool suspendReceive = false;

        public SerialCommunication(SerialPort serialPort)
        {
            SerialPort = serialPort;
            rxBuffer = new List<byte>();

            // zdarzenie odebrania danych
            serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);

            // Inicjalizacja portu
            InitializePort();
        }

        /// <summary>
        /// Runs on the serial port's worker thread; rxBuffer is shared with SwitchMode and the send
        /// path without locking.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Reset czasu wyznaczającego minimalny odstęp przed dopuszczalnym czasem nadania ramki danych
            nextAllowedTx = Environment.TickCount + rxToTxDelay;

            // Przekroczenie timeoutu pomiędzy odebranymi bajtami
            if ((int)(Environment.TickCount - lastReceivedTransmission) > rxTimeout)
            {
                // A gap longer than rxTimeout (100 ms) since the last received bytes starts a new
                // frame, so stale partial bytes are dropped.
                rxBuffer.Clear();
            }
            lastReceivedTransmission = Environment.TickCount;

            // Pobranie bajtów z bufora
            while (SerialPort.BytesToRead > 0)
            {
                // Line bytes are inverted, so each one is undone here before any frame checks.
                rxBuffer.Add(Invert((byte)SerialPort.ReadByte()));
            }

            if (Logic.Config.Instance.OutputReceivedBytes)
            {
                PrintBuffer();
            }

            // zawieszenie przetwarzania danych - pobranie ramki jest nadal aktywne
            if (!suspendReceive)
            {
                // Przetwarzanie potwierdzenia
                if (TransmissionConfirmed())
                {
                    lastConfirmedTransmission = Environment.TickCount;
                }

                // Przetwarzanie ramki danych
                if (VerifyTransmission())
                {
                    // Obsługa danych zaszyfrowanych
                    List<byte> encryptedBuffer = rxBuffer.GetRange(3, rxBuffer[2] - 1);
                    // The payload is swapped out and back in so the init bytes, length and
                    // checksum stay in place around the decrypted data.
                    rxBuffer.RemoveRange(3, rxBuffer[2] - 1);

                    // Odszyfrowanie ramki
                    DecodeTransmission(encryptedBuffer);

                    // Dodanie zaszyfrowanego fragmentu do bufora
                    rxBuffer.InsertRange(3, encryptedBuffer);

                    // Wydzielenie ramki danych
                    InterpretTransmission();
                }

                // Przetwarzanie ramki Keeloq
                if (IsKeeloqDevice())
                {
                    if (KeeloqReceived != null)
                    {
                        RemoteDevice remote = new RemoteDevice(rxBuffer.ToArray());
                        KeeloqReceived(remote);
                    }

                    // A Keeloq frame is consumed whether or not anyone is listening, so the next
                    // frame starts clean.
                    rxBuffer.Clear();
                }
            }
        }

        /// <summary>
        /// In Keeloq mode a frame is two init bytes, a length byte of 8 and 8 data bytes, 11 bytes
        /// in all; a wrong leading byte discards the buffer.
        /// </summary>
        private bool IsKeeloqDevice()
        {
            if (currentMode == ReceiverMode.Keeloq)
            {
                // Checked as bytes arrive, so a partial buffer of one or two correct init bytes is
                // kept.
                if ((rxBuffer.Count > 0 && rxBuffer[0] != initByte) ||
                     (rxBuffer.Count > 1 && rxBuffer[1] != initByte))
                {
                    rxBuffer.Clear();
                    return false;
                }

                if (rxBuffer.Count == 11 && rxBuffer[2] == 8)
                {
                    return true;
                }
            }

            return false;
        }

        private bool TransmissionConfirmed()
        {
            // Two confirm bytes at the head of the buffer mark an acknowledgement from the
            // receiver.
            return (rxBuffer.Count >= 2 && rxBuffer[0] == confirmByte && rxBuffer[1] == confirmByte);
        }

        private void DecodeTransmission(List<byte> buffer)
        {
            byte[] encryptedArray = buffer.ToArray();
            Cipher.Decrypt(encryptedArray);

            buffer.Clear();
            buffer.AddRange(encryptedArray);
        }

        private void EncodeTransmission(List<byte> buffer)
        {
            byte[] encryptedArray = buffer.ToArray();
            Cipher.Encrypt(encryptedArray);

            buffer.Clear();
            buffer.AddRange(encryptedArray);
        }

        /// <summary>
        /// A Daimonion frame is valid when the length byte equals the bytes after it and the total
        /// is a multiple of 4; e.g. 16 bytes with length 13.
        /// </summary>
        private bool VerifyTransmission()
        {
            if (currentMode == ReceiverMode.Daimonion)
            {
                // Dane wychodzą poza zakres inicjalizacji
                if ((rxBuffer.Count > 0 && rxBuffer[0] != initByte) ||
                     (rxBuffer.Count > 1 && rxBuffer[1] != initByte))
                {
                    rxBuffer.Clear();
                    return false;
                }

                // Incomplete frames return false without clearing, so more bytes can still
                // complete them.
                if (
                // Odebrano dłuższy lub równy fragment ramki danych
                (rxBuffer.Count > 2 &&
                // bajt opisujący liczbę bajtów w ramce jest 
                // zgodny z liczbą przesłanych bajtów 
                // oraz 
                rxBuffer[2] == rxBuffer.Count - 3 &&
                // 2 bajty + liczba bajtów go opisująca są podzielne przez 4                   
                rxBuffer.Count % 4 == 0)
                    )
                {
                    byte crcCompare = new byte();
                    // Wyliczenie sumy kontrolnej bajtów danych
                    for (int i = 3; i < rxBuffer.Count - 1; i++)
                    {
                        // Byte addition wraps modulo 256, giving an 8-bit additive checksum over
                        // bytes 3 to Count-2.
                        crcCompare += rxBuffer[i];
                    }

                    // ostatni bajt jest zgodny z wyliczoną sumą kontrolną
                    return (crcCompare == rxBuffer[rxBuffer.Count - 1]);
                }
            }

            return false;
        }

        private void InterpretTransmission()
        {
            if (TransmissionReceived != null)
            {
                TransmissionReceived(new Logic.Transmission(rxBuffer));
            }

            rxBuffer.Clear();
        }

        /// <summary>
        /// Opens the port on demand; open failures are swallowed and reported as false.
        /// </summary>
        public bool InitializePort()
        {
            if (SerialPort != null)
            {
                if (!SerialPort.IsOpen)
                {
                    try
                    {
                        SerialPort.Open();
                        return SerialPort.IsOpen;
                    }
                    catch
                    {
                        return false;
                    }
                }
                else
                {
                    // port jest już skonfigurowany
                    return true;
                }
            }

            return false;
        }

        public void SendTestTransmission()
        {
            if (InitializePort())
            {
                List<byte> dataTable = new List<byte>();

                // bajty danych
                dataTable.Add(initByte);
                // The length byte 4 matches the three data bytes plus the checksum that follows.
                dataTable.Add(0x04);
                dataTable.Add(0x00);
                dataTable.Add(0);
                dataTable.Add(0);

                // crc (3 bajty - suma)
                dataTable.Add(GetCRC(dataTable.ToArray(), 2, 3));

                // Wysłanie danych do portu
                WriteToPort(dataTable.ToArray());
            }
        }

        /// <summary>
        /// Builds the outgoing frame: checksum over the payload, then the length (payload plus
        /// checksum), then the init byte in front; the order matters because each Insert shifts the
        /// bytes after it.
        /// </summary>
        private void SendBytes(List<byte> buffer)
        {
            // Suma kontrolna danych
            buffer.Add(GetCRC(buffer.ToArray(), 0, buffer.Count));
            // Długość ramki danych
            buffer.Insert(0, (byte)(buffer.Count));
            // Inicjalizacja ramki transmisji
            buffer.Insert(0, initByte);

            // Wysłanie danych do portu
            if (InitializePort())
            {
                WriteToPort(buffer.ToArray());
            }
        }

        private void SendBytes(params byte[] buffer)
        {
            SendBytes(new List<byte>(buffer));
        }

        /// <summary>
        /// Sums count bytes from startIndex with 8-bit wraparound; e.g. 0xF0 + 0x20 gives 0x10.
        /// </summary>
        private byte GetCRC(byte[] table, int startIndex, int count)
        {
            byte crc = new byte();
            for (int i = startIndex; i < startIndex + count; i++)
            {
                crc += table[i];
            }

            return crc;
        }

        /// <summary>
        /// Flips every bit and reverses bit order at once: bit i clear sets bit 7-i; e.g. 0x01
        /// becomes 0x7F.
        /// </summary>
        private byte Invert(byte b)
        {
            byte inverted = 0x00;
            for (int i = 0; i < 8; i++)
            {
                if ((b & (1 << i)) == 0)
                {
                    inverted |= (byte)(0x80 >> i);
                }
            }

            return inverted;
        }

        private void PrintBuffer()
        {
            if (DataReceived != null)
            {
                DataReceived(rxBuffer);
            }
        }

        private void WriteToPort(params byte[] buffer)
        {
            if (InitializePort())
            {
                // oczekiwanie na minimalny odstęp potrzebny do zakończenia transmisji
                while ((int)(Environment.TickCount - nextAllowedTx) < 0)
                {
                    // wymagane, aby nie zablokować przetwarzania danych przez port
                    System.Windows.Forms.Application.DoEvents();
                    // Waits until nextAllowedTx, pumping the message loop so a UI-thread caller
                    // stays responsive while waiting.
                    System.Threading.Thread.Sleep(5);
                }

                // Inwersja danych
                List<byte> invertedBuffer = new List<byte>();
                foreach (byte b in buffer)
                {
                    invertedBuffer.Add(Invert(b));
                }

                // Wysłanie danych do portu
                SerialPort.Write(invertedBuffer.ToArray(), 0, invertedBuffer.Count);

                // Czas ostatniego nadania
                nextAllowedTx = Environment.TickCount + txDelay;
            }
        }

        public void SendCommand(Logic.Communication.CommandType commandType, params byte[] bytes)
        {
            if (bytes != null)
            {
                List<byte> buffer = new List<byte>();
                buffer.Add((byte)commandType);
                buffer.AddRange(bytes);

                // Pads the command byte plus arguments with zeros to a multiple of 8 for the
                // cipher; e.g. 3 bytes get 5 zeros.
                int count = buffer.Count % 8;
                if (count > 0)
                {
                    count = 8 - count;
                }

                for (; count-- > 0; buffer.Add(0)) ;

                // The encryption-code command goes out unencrypted, only padded.
                if (commandType != Logic.Communication.CommandType.SetEncryptionCode)
                {
                    EncodeTransmission(buffer);
                }

                // Inicjalizacja typu transmisji
                buffer.Insert(0, (byte)commandType);
                SendBytes(buffer.ToArray());
            }
            else
            {
                SendBytes(new byte[] { (byte)commandType });
            }
        }

        /// <summary>
        /// Returns true only when the receiver acknowledges within about 100 ms; currentMode
        /// changes only then, and suspendReceive is cleared on every path.
        /// </summary>
        public bool SwitchMode(ReceiverMode mode)
        {
            if (InitializePort())
            {
                // Odbiór danych jest nieaktywny
                suspendReceive = true;

                // Oczyszczenie danych zawartych w buforze wejściowym portu szeregowego
                SerialPort.DiscardInBuffer();
                rxBuffer.Clear();

                if (mode == ReceiverMode.Keeloq)
                {
                    // przełączenie na tryb odbioru pilota Keeloq
                    WriteToPort(0xCF, 0x08);
                }
                else if (mode == ReceiverMode.Daimonion)
                {
                    // przełączenie na tryb zaawansowanego odbioru
                    WriteToPort(0xCF, 0x00);
                }

                // Oczekiwanie potrzebne do odebrania potwierdzenia
                System.Threading.Thread.Sleep(100);

                // Sprawdzenie, czy zmiana trybu została potwierdzona
                if (rxBuffer.Count == 2 && rxBuffer[0] == confirmByte)
                {
                    // nowy tryb
                    currentMode = mode;
                    // potwierdzenie przełączenia trybu
                    lastConfirmedTransmission = Environment.TickCount;

                    // Odbiór danych jest ponownie dostępny 
                    suspendReceive = false;
                    return true;
                }
                else
                {
                    // Odbiór danych jest ponownie dostępny 
                    suspendReceive = false;
                    return false;
                }
            }
            else
            {
                // Odbiór danych jest ponownie dostępny 
                suspendReceive = false;
                return false;
            }
        }

        #region Eventy
        public event TransmissionEvent TransmissionReceived;
        public event KeeloqEvent KeeloqReceived;
        public event DataReceivedEvent DataReceived;
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // Errors while closing or disposing the port are ignored so Dispose never throws.
                SerialPort.DataReceived -= new SerialDataReceivedEventHandler(serialPort_DataReceived);

                if (SerialPort.IsOpen)
                {
                    SerialPort.Close();
                }

                SerialPort.Dispose();
            }
            catch { }
        }

        #endregion
    }
    #endregion
}
