namespace clipboard
{
    /// <summary>
    /// Text on the system clipboard. Setting "" empties it, so nothing is left to paste.
    /// </summary>
    public class Clipboard
    {
        public static bool IsDataAvailable
        {
            get { return System.Windows.Forms.Clipboard.ContainsText(); }
        }

        public static string GetData()
        {
            return System.Windows.Forms.Clipboard.GetText();
        }

        public static void SetData(string text)
        {
            if (text.Length == 0)
                System.Windows.Forms.Clipboard.Clear();
            else
                System.Windows.Forms.Clipboard.SetText(text);
        }
    }
}
