/*
 * Holds a value string and its display text as a mutable pair, both set by the constructor and
 * changeable later through Value and Text.
 */
namespace Domain.type
{
    public class Option
    {
        private string value;
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Option(string value, string text)
        {
            this.value = value;
            this.text = text;
        }
    }
}
