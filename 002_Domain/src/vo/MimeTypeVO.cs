/*
 * Maps file extensions to MIME type strings through a fixed set of shared instances. Each
 * extension is a public static field, and every one of them is gathered in a list. That list is
 * indexed by extension into a dictionary, which Consulta reads. Instances compare by value over
 * both extension and type, and only the two private fields take part in data-contract
 * serialization.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace Domain.vo
{
    /// <summary>
    /// Only the two private fields marked DataMember are serialized, under the names Extensao and
    /// Tipo. The public properties have no setters, so a deserializer fills the fields directly.
    /// </summary>
    [DataContract]
    public class MimeTypeVO
    {
        /// <summary>
        /// Extensions are stored in lower case and without a leading dot, and Consulta matches them
        /// exactly as written.
        /// </summary>
        public static MimeTypeVO aac = new MimeTypeVO("aac", "audio/aac");
        public static MimeTypeVO abw = new MimeTypeVO("abw", "application/x-abiword");
        public static MimeTypeVO arc = new MimeTypeVO("arc", "application/octet-stream");
        public static MimeTypeVO avi = new MimeTypeVO("avi", "video/x-msvideo");
        public static MimeTypeVO azw = new MimeTypeVO("azw", "application/vnd.amazon.ebook");
        public static MimeTypeVO bin = new MimeTypeVO("bin", "application/octet-stream");
        public static MimeTypeVO bz = new MimeTypeVO("bz", "application/x-bzip");
        public static MimeTypeVO bz2 = new MimeTypeVO("bz2", "application/x-bzip2");
        public static MimeTypeVO csh = new MimeTypeVO("csh", "application/x-csh");
        public static MimeTypeVO css = new MimeTypeVO("css", "text/css");
        public static MimeTypeVO csv = new MimeTypeVO("csv", "text/csv");
        public static MimeTypeVO doc = new MimeTypeVO("doc", "application/msword");
        public static MimeTypeVO epub = new MimeTypeVO("epub", "application/epub+zip");
        public static MimeTypeVO gif = new MimeTypeVO("gif", "image/gif");
        public static MimeTypeVO htm = new MimeTypeVO("htm", "text/html");
        public static MimeTypeVO html = new MimeTypeVO("html", "text/html");
        public static MimeTypeVO ico = new MimeTypeVO("ico", "image/x-icon");
        public static MimeTypeVO ics = new MimeTypeVO("ics", "text/calendar");
        public static MimeTypeVO jar = new MimeTypeVO("jar", "application/java-archive");
        public static MimeTypeVO jpeg = new MimeTypeVO("jpeg", "image/jpeg");
        public static MimeTypeVO jpg = new MimeTypeVO("jpg", "image/jpeg");
        public static MimeTypeVO js = new MimeTypeVO("js", "application/javascript");
        public static MimeTypeVO json = new MimeTypeVO("json", "application/json");
        public static MimeTypeVO mid = new MimeTypeVO("mid", "audio/midi");
        public static MimeTypeVO midi = new MimeTypeVO("midi", "audio/midi");
        public static MimeTypeVO mpeg = new MimeTypeVO("mpeg", "video/mpeg");
        public static MimeTypeVO mpkg = new MimeTypeVO("mpkg", "application/vnd.apple.installer+xml");
        public static MimeTypeVO odp = new MimeTypeVO("odp", "application/vnd.oasis.opendocument.presentation");
        public static MimeTypeVO ods = new MimeTypeVO("ods", "application/vnd.oasis.opendocument.spreadsheet");
        public static MimeTypeVO odt = new MimeTypeVO("odt", "application/vnd.oasis.opendocument.text");
        public static MimeTypeVO oga = new MimeTypeVO("oga", "audio/ogg");
        public static MimeTypeVO ogv = new MimeTypeVO("ogv", "video/ogg");
        public static MimeTypeVO ogx = new MimeTypeVO("ogx", "application/ogg");
        public static MimeTypeVO pdf = new MimeTypeVO("pdf", "application/pdf");
        public static MimeTypeVO png = new MimeTypeVO("png", "image/png");
        public static MimeTypeVO ppt = new MimeTypeVO("ppt", "application/vnd.ms-powerpoint");
        public static MimeTypeVO rar = new MimeTypeVO("rar", "application/x-rar-compressed");
        public static MimeTypeVO rtf = new MimeTypeVO("rtf", "application/rtf");
        public static MimeTypeVO sh = new MimeTypeVO("sh", "application/x-sh");
        public static MimeTypeVO svg = new MimeTypeVO("svg", "image/svg+xml");
        public static MimeTypeVO swf = new MimeTypeVO("swf", "application/x-shockwave-flash");
        public static MimeTypeVO tar = new MimeTypeVO("tar", "application/x-tar");
        public static MimeTypeVO tif = new MimeTypeVO("tif", "image/tiff");
        public static MimeTypeVO tiff = new MimeTypeVO("tiff", "image/tiff");
        public static MimeTypeVO ttf = new MimeTypeVO("ttf", "font/ttf");
        public static MimeTypeVO vsd = new MimeTypeVO("vsd", "application/vnd.visio");
        public static MimeTypeVO wav = new MimeTypeVO("wav", "audio/x-wav");
        public static MimeTypeVO weba = new MimeTypeVO("weba", "audio/webm");
        public static MimeTypeVO webm = new MimeTypeVO("webm", "video/webm");
        public static MimeTypeVO webp = new MimeTypeVO("webp", "image/webp");
        public static MimeTypeVO woff = new MimeTypeVO("woff", "font/woff");
        public static MimeTypeVO woff2 = new MimeTypeVO("woff2", "font/woff2");
        public static MimeTypeVO xhtml = new MimeTypeVO("xhtml", "application/xhtml+xml");
        public static MimeTypeVO xls = new MimeTypeVO("xls", "application/vnd.ms-excel");
        public static MimeTypeVO xlsx = new MimeTypeVO("xlsx", "application/vnd.ms-excel");
        public static MimeTypeVO xml = new MimeTypeVO("xml", "application/xml");
        public static MimeTypeVO xul = new MimeTypeVO("xul", "application/vnd.mozilla.xul+xml");
        public static MimeTypeVO zip = new MimeTypeVO("zip", "application/zip");
        /// <summary>
        /// Identifiers cannot start with a digit, so these fields carry an underscore, while their
        /// Extensao values stay "3gp", "3g2" and "7z".
        /// </summary>
        public static MimeTypeVO _3gp = new MimeTypeVO("3gp", "video/3gpp");
        public static MimeTypeVO _3g2 = new MimeTypeVO("3g2", "video/3gpp2");
        public static MimeTypeVO _7z = new MimeTypeVO("7z", "application/x-7z-compressed");

        /// <summary>
        /// Static initializers run in source order, so this list must stay below every instance
        /// field it names; placed above them, it would hold nulls. A new instance can be found by
        /// Consulta only once it is added here.
        /// </summary>
        private static readonly System.Collections.Generic.List<MimeTypeVO> tipos = new System.Collections.Generic.List<MimeTypeVO>()
        {
            aac, abw, arc, avi, azw, bin, bz, bz2, csh, css, csv, doc, epub, gif, htm, html, ico, ics, jar, jpeg, jpg,
            js, json, mid, midi, mpeg, mpkg, odp, ods, odt, oga, ogv, ogx, pdf, png, ppt, rar, rtf, sh, svg, swf, tar,
            tif, tiff, ttf, vsd, wav, weba, webm, webp, woff, woff2, xhtml, xls, xlsx, xml, xul, zip, _3gp, _3g2, _7z
        };

        /// <summary>
        /// Built from tipos after that list is filled. ToDictionary throws on a repeated Extensao,
        /// which would make the type's static initialization fail, so each extension may appear
        /// only once.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, MimeTypeVO> dicionario =
            tipos.ToDictionary(t => t.Extensao);

        [DataMember(Name = "Extensao")] private string extensao;
        [DataMember(Name = "Tipo")] private string tipo;

        public string Extensao
        {
            get { return extensao; }
        }

        public string Tipo
        {
            get { return tipo; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            MimeTypeVO c = obj as MimeTypeVO;
            if (ReferenceEquals(null, c))
            {
                return false;
            }
            // Extension and type are compared together, so jpg and jpeg, which share image/jpeg,
            // are not equal, and neither are arc and bin.
            return Extensao == c.Extensao && Tipo == c.Tipo;
        }

        public override int GetHashCode()
        {
            // Hashes the extension only; equal instances always share it, and it must not be null.
            return Extensao.GetHashCode();
        }

        public static bool operator ==(MimeTypeVO left, MimeTypeVO right)
        {
            // object.Equals handles nulls: two nulls are equal, and a null against an instance is
            // not.
            return Equals(left, right);
        }

        public static bool operator !=(MimeTypeVO left, MimeTypeVO right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Looks the extension up with the dictionary's default case-sensitive string comparison.
        /// "pdf" returns the pdf instance, while "PDF", ".pdf" or an unknown extension return null.
        /// A null argument makes the dictionary throw ArgumentNullException.
        /// </summary>
        public static MimeTypeVO Consulta(string extensao)
        {
            if (dicionario.ContainsKey(extensao) == false)
            {
                return null;
            }
            return dicionario[extensao];
        }

        /// <summary>
        /// Private, so outside deserialization, instances come only from the static fields above. A
        /// deserialized copy is a new object that equals its listed instance by value but is not
        /// the same reference.
        /// </summary>
        private MimeTypeVO(string extensao, string tipo)
        {
            this.extensao = extensao;
            this.tipo = tipo;
        }
    }
}
