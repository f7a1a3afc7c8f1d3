/*
 * Maps each CommandType value to a fixed Polish display label through a single switch, so callers
 * can show a readable command name.
 */
namespace RE434_Manager.Logic.Communication
{
    public class CommandNames
    {
        /// <summary>
        /// A stateless lookup: any CommandType value without a case here, including an integer cast
        /// to the enum, gets an empty string instead of an exception.
        /// </summary>
        public static string GetCommandName(CommandType command)
        {
            switch (command)
            {
                case CommandType.ClearMemory: return "Wyczyść pamięć";
                case CommandType.Confirm: return "Potwierdź";
                case CommandType.Error: return "Błąd";
                case CommandType.Event: return "Zdarzenie";
                case CommandType.GetAdditionalConfig: return "Pobierz dodatkową konfigurację";
                case CommandType.GetDevice: return "Odczytaj pilota";
                case CommandType.GetEventById: return "Pobierz zdarzenie";
                case CommandType.GetFirmwareVersion: return "Pobierz wersje oprogramowania";
                case CommandType.GetHashcode: return "Pobierz skrót pamięci urządzenia";
                case CommandType.GetMasterIndex: return "Pobierz pilota Master";
                case CommandType.GetMemoryStatus: return "Pobierz stan pamięci urządzenia";
                case CommandType.GetRelayConfig: return "Pobierz ustawienia wyjść";
                case CommandType.RemoveDevice: return "Usuń pilota";
                case CommandType.RunRelay: return "Uruchom wyjście";
                case CommandType.SetAdditionalConfig: return "Ustaw dodatkową konfigurację";
                case CommandType.SetEncryptionCode: return "Ustaw parametry szyfru";
                case CommandType.SetMasterIndex: return "Ustaw pilota Master";
                case CommandType.StoreDevice: return "Zapisz pilota";
                case CommandType.StoreRelayConfig: return "Zapisz ustawienia wyjść";
                // Because of this blank fallback, a missing label shows as empty text rather than
                // failing, so a new command type needs its own case here to get a name.
                default: return "";
            }
        }
    }
}
