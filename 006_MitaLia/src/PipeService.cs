using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using BrinoVel;

namespace MitaLia
{
    /// <summary>Responsável por abstrair código de IPC Pipes</summary>
    public class PipeService
    {
        /// <summary>Variável de instancia para a classe NamedPipeClientStream</summary>
        private readonly NamedPipeClientStream client;

        /// <summary>Construtor da classe PipeService  </summary>
        public PipeService()
        {
            client = new NamedPipeClientStream(".", "Boletos", PipeDirection.InOut);
            client.Connect(30);
        }

        /// <summary> Lê a mensagem do pipe </summary>
        /// <returns> A mensagem transferida pelo pipe</returns>
        public object GetMessage()
        {
            var formatter = new BinaryFormatter { Binder = new TiposDaMensagem() };
            return formatter.Deserialize(client);
        }

        /// <summary> Envia a mensagem para o pipe </summary>
        /// <param name="message">A mensagem a ser transferida</param>
        public void SendMessage(object message)
        {
            var formatter = new BinaryFormatter();
            formatter.Serialize(client, message);
        }

        /// <summary> Fecha a transferencia pelo pipe </summary>
        public void Close()
        {
            client.Close();
        }
    }
}
