/*
 * Wraps one string, set by the constructor and exposed as Text.
 */
namespace Domain.dto
{
    public class TextContainerDTO
    {
        public string Text { get; set; }

        public TextContainerDTO(string text)
        {
            Text = text;
        }
    }
}
