/*
 * A StringWriter whose Encoding property reports the encoding given to the constructor instead of
 * the default.
 */
using System.Text;
using System.IO;

namespace BusinessObjects.service
{
	public sealed class ExtendedStringWriter : StringWriter
	{
		readonly Encoding stringWriterEncoding;

		public ExtendedStringWriter(Encoding desiredEncoding)
		{
			this.stringWriterEncoding = desiredEncoding;
		}

		public override Encoding Encoding
		{
			get { return this.stringWriterEncoding; }
		}
	}
}
