namespace EVRALIX.Project.TRD
{
    /// <summary>
    /// Used to walk a chunk of HTML code and get the individual characters out piece by piece.
    /// </summary>
    class CharacterWalker
    {
        public ITextContent Range { get; private set; }

        public string Html { get; private set; }
        public int StartInsert { get; set; }

        public int Position { get; set; }

        public int Length { get; private set; }

        public CharacterWalker(ITextContent range, string html)
        {
            Range = range ;
            Html = html;
            StartInsert = 0;
            Position = 0;
            Length = html.Length;
        }

        /// <summary>
        /// Copy the character at the cursors position to the reference parameter.  Move the cursor forwad one character. 
        /// </summary>
        /// <param name="refChar">The charater at the scan location.</param>
        /// <returns>true if there are more characters to scan.</returns>
        public bool TryReadChar(out char refChar)
        {
            for (int iCounter = Position; iCounter <= Length; iCounter++)
            {
                if (iCounter >= Length)
                {
                    refChar = '\0';
                    return false;
                }

                refChar = Html[iCounter];

                Position = iCounter + 1;

                return true;
            }

            refChar = '\0';
            return false;
        }

        /// <summary>
        /// From the StartInsert to position, copy one block of text into range.
        /// </summary>
        public void CommitInsert()
        {
            int L = Position - StartInsert;

            if (L > 0)
            {
                Range.AppendText(Html.Substring(StartInsert, L));
            }
            StartInsert = Position;
        }

    }
}
