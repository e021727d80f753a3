/*
 * Holds a name with a version number, and Clone returns a separate instance with both values.
 */
namespace Domain.dto {
    public class CacheInfo {
        public string Nome { get; set; }

        public long Versao { get; set; }

        public CacheInfo Clone() {
            return new CacheInfo { Nome = this.Nome, Versao = this.Versao };
        }
    }
}
