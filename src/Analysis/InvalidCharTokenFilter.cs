/*
 * Splits each incoming token at '-', '_', '.', ':', '[' and ']' and emits the pieces one call at a
 * time. IncrementToken pulls a token, asks GetCurrentTermInvalidIndexes for the sorted positions
 * of those characters and, when there are any, saves the term and its start offset, then hands out
 * pieces through ProcessInvalidTerm on this and following calls before pulling the next input
 * token. The saved term, the index list and the cursor _currentTermInvalidIndexesIndex are the
 * state that ties the calls together; tokens without those characters pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;

namespace GlobalIndex.Library.Analysis
{
    public class InvalidCharTokenFilter : TokenFilter
    {
        #region Statics

        /// <summary>
        /// Characters at which a token is cut; the characters themselves never appear in an emitted
        /// piece.
        /// </summary>
        private readonly static char[] INVALID_CHARS = new char[]
        {
            '-',
            '_',
            '.',
            ':',
            '[',
            ']'
        };

        #endregion

        #region Members

        private readonly Lucene.Net.Analysis.Tokenattributes.ITermAttribute _termAttribute;
        private readonly Lucene.Net.Analysis.Tokenattributes.IPositionIncrementAttribute _positionIncrementAttribute;
        private readonly Lucene.Net.Analysis.Tokenattributes.IOffsetAttribute _offsetAttribute;
        private readonly Lucene.Net.Analysis.Tokenattributes.ITypeAttribute _typeAttribute;

        /// <summary>
        /// Sorted positions of the cut characters in the saved term; cleared once the last piece is
        /// emitted.
        /// </summary>
        private List<int> _termInvalidIndexes;
        private int _invalidTermStartOffset;
        private int _invalidTermEndOffset;
        private string _invalidTerm;
        /// <summary>
        /// Which piece comes next: 0 for the text before the first cut character, equal to the list
        /// count for the text after the last one, -1 while no term is being split.
        /// </summary>
        private int _currentTermInvalidIndexesIndex = -1;

        #endregion

        #region Constructor

        public InvalidCharTokenFilter(TokenStream p_tokenStream)
            : base(p_tokenStream)
        {
            this._termAttribute = base.AddAttribute<Lucene.Net.Analysis.Tokenattributes.ITermAttribute>();
            this._positionIncrementAttribute = base.AddAttribute<Lucene.Net.Analysis.Tokenattributes.IPositionIncrementAttribute>();
            this._offsetAttribute = base.AddAttribute<Lucene.Net.Analysis.Tokenattributes.IOffsetAttribute>();
            this._typeAttribute = base.AddAttribute<Lucene.Net.Analysis.Tokenattributes.ITypeAttribute>();
        }

        #endregion

        #region Propeties

        /// <summary>
        /// True while a saved term still has pieces left: the cursor runs from 0 up to the list
        /// count inclusive, giving count + 1 pieces.
        /// </summary>
        private bool MustContinueProcessInvalidTerm
        {
            get
            {
                return (this._invalidTerm != null) && (this._currentTermInvalidIndexesIndex <= this._termInvalidIndexes.Count);
            }
        }

        #endregion

        #region Public Methods

        public override bool IncrementToken()
        {
            if (this.MustContinueProcessInvalidTerm)
            {
                return this.ProcessInvalidTerm();
            }

            if (input.IncrementToken())
            {
                this._termInvalidIndexes = this.GetCurrentTermInvalidIndexes();

                if (this._termInvalidIndexes.Count > 0)
                {
                    // The term and offset must be saved before ProcessInvalidTerm overwrites the
                    // term and offset attributes with the first piece.
                    this.SaveBaseTokenStreamAttributes();
                    this._currentTermInvalidIndexesIndex = 0;

                    return this.ProcessInvalidTerm();
                }

                return true;
            }

            return false;
        }

        #endregion

        #region Private Methods

        private void SaveBaseTokenStreamAttributes()
        {
            this._invalidTermStartOffset = this._offsetAttribute.StartOffset;
            this._invalidTermEndOffset = this._offsetAttribute.StartOffset;

            this._invalidTerm = this._termAttribute.Term;
        }

        /// <summary>
        /// Example with term "a-b.c" at start offset 10 and indexes [1, 3]: cursor 0 gives start 0,
        /// length 1, "a" at 10–11; cursor 1 gives start 2, length 1, "b" at 12–13; cursor 2 equals
        /// the count, so start 4, length 1, "c" at 14–15, and the state is reset.
        /// </summary>
        private bool ProcessInvalidTerm()
        {
            int termStart = -1;
            int termLenght = -1;

            if (this._termInvalidIndexes.Count == this._currentTermInvalidIndexesIndex)
            {
                termStart = this._termInvalidIndexes[this._termInvalidIndexes.Count - 1] + 1;
                termLenght = this._invalidTerm.Length - termStart;
            }
            else
            {
                termStart = (this._currentTermInvalidIndexesIndex == 0) ? 0 : (this._termInvalidIndexes[this._currentTermInvalidIndexesIndex - 1] + 1);
                termLenght = this._termInvalidIndexes[this._currentTermInvalidIndexesIndex] - termStart;

            }

            this._termAttribute.SetTermBuffer(this._invalidTerm, termStart, termLenght);
            this._offsetAttribute.SetOffset(this._invalidTermStartOffset + termStart, this._invalidTermStartOffset + termStart + termLenght);

            // Pieces after the first, the last one too, are given a position increment of 1, so
            // each lands at its own position.
            if (this._currentTermInvalidIndexesIndex > 0)
            {
                this._positionIncrementAttribute.PositionIncrement = 1;
            }

            // Clearing the state makes MustContinueProcessInvalidTerm false, so the next call
            // reads a new input token.
            if (this._termInvalidIndexes.Count == this._currentTermInvalidIndexesIndex)
            {
                this._invalidTerm = null;
                this._currentTermInvalidIndexesIndex = -1;
                this._invalidTermStartOffset = -1;
                this._invalidTermEndOffset = -1;

                this._termInvalidIndexes.Clear();
            }
            else
            {
                this._currentTermInvalidIndexesIndex++;
            }

            return true;
        }

        /// <summary>
        /// Scans the term once per cut character with IndexOf, restarting one past each hit, then
        /// sorts all hits ascending; "a.b-c.d" yields [1, 3, 5] even though '-' is searched before
        /// '.'.
        /// </summary>
        private List<int> GetCurrentTermInvalidIndexes()
        {
            LinkedList<int> indexList = new LinkedList<int>();
            string currentTerm = this._termAttribute.Term;
            int startIndex = 0;
            int invalidCharIndex = -1;
            int charIndex = 0;

            while (charIndex < InvalidCharTokenFilter.INVALID_CHARS.Length)
            {
                startIndex = 0;

                // startIndex never exceeds the length, and IndexOf accepts a start equal to the
                // length and returns -1 there, ending the scan.
                while ((startIndex <= currentTerm.Length) && ((invalidCharIndex = currentTerm.IndexOf(INVALID_CHARS[charIndex], startIndex)) > -1))
                {
                    indexList.AddLast(invalidCharIndex);
                    startIndex = invalidCharIndex + 1;
                }

                charIndex++;
            }

            return indexList.OrderBy(p_indexOf => p_indexOf).ToList();
        }

        #endregion
    }
}
