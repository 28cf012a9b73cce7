namespace BorderlandsMTLibrary.Helpers
{
    /// <summary>
    /// The encoding of the patch names and version in the API's patch backups. The same call
    /// encodes and decodes.
    /// </summary>
    public static class StringCoder
    {
        private const string Key = "BorderlandsMTLibrary";

        public static string EncryptDecrypt(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] ^ Key[i % Key.Length]);
            }
            return new string(chars);
        }
    }
}
