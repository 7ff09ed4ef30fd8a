/*
 * Holds a string with a HasValue test that treats null, empty and whitespace-only text alike.
 * ToString returns the raw value so wrappers can be joined directly.
 */
namespace GlobalIndex.Library.Util
{
    public class GlobalIndexStringWrapper
    {
        private string _value;

        public bool HasValue
        {
            // IsNullOrWhiteSpace already covers empty and null, so this equals
            // !IsNullOrWhiteSpace.
            get { return !IsEmptyOrNull && !IsNullOrWhiteSpace; }
        }

        public bool IsEmptyOrNull
        {
            get { return string.IsNullOrEmpty(_value); }
        }

        public bool IsNullOrWhiteSpace
        {
            get { return string.IsNullOrWhiteSpace(_value); }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public GlobalIndexStringWrapper()
        {
            _value = string.Empty;
        }

        public GlobalIndexStringWrapper(string value)
        {
            _value = value;
        }

        public override string ToString()
        {
            return _value;
        }
    }
}
