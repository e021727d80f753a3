using Domain.entity;

namespace Domain.dto
{
    /// <summary>
    /// A logged-in user's session: its id, the database and user it belongs to, the client machine
    /// it came from and how many logins reused it.
    /// </summary>
    public class Session
    {
        public string SessionId { get; set; }
        public string NomeDoBancoDeDados { get; set; }
        public Usuario Usuario { get; set; }
        public string NomeDoComputadorCliente { get; set; }
        public string EnderecoIpDoComputadorCliente { get; set; }
        public int NumeroDeLogins { get; set; }
    }
}
