/*
 * Starts a helper executable from the program's own folder and exchanges one message with it over
 * a named pipe. The constructor creates the pipe server first and then launches the helper.
 * SendMessage then blocks until the helper connects, writes the serialized message, reads one
 * reply and closes both process handle and pipe, so each instance serves a single call.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Principal;
using Domain;

namespace BrinoVel
{
    public class PipeService
    {
        private readonly NamedPipeServerStream server;
        private readonly Process client;

        public PipeService()
        {
            // One server instance allows only one client connection at a time, and the access list
            // comes from CriaSegurancaDoPipe.
            server = new NamedPipeServerStream("Boletos", PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, CriaSegurancaDoPipe());

            string separador = System.IO.Path.DirectorySeparatorChar.ToString(); // '\' on Windows, '/' under Mono, whose runtime takes the exe's folder (where its assemblies are) from the path as given
            // Adds a trailing separator only when missing, so appending the file name always
            // yields a valid path.
            string pastaDoPrograma = AppDomain.CurrentDomain.BaseDirectory.EndsWith(separador) ? AppDomain.CurrentDomain.BaseDirectory : AppDomain.CurrentDomain.BaseDirectory + separador;

            client = new Process();
            client.StartInfo.FileName = pastaDoPrograma + "MitaLia.exe";
            client.StartInfo.UseShellExecute = false;

            client.StartInfo.CreateNoWindow = true;
            client.StartInfo.RedirectStandardOutput = false;
            client.StartInfo.RedirectStandardError = false;

            client.Start();
        }

        private static PipeSecurity CriaSegurancaDoPipe()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix) return null; // Mono: no PipeSecurity/WindowsIdentity; the pipe stays the user's own
            PipeSecurity seguranca = new PipeSecurity();
            using (WindowsIdentity usuario = WindowsIdentity.GetCurrent())
            {
                seguranca.AddAccessRule(new PipeAccessRule(usuario.User, PipeAccessRights.FullControl, AccessControlType.Allow));
            }
            return seguranca;
        }

        public object SendMessage(Mensagem message)
        {
            // Waits without timeout for the launched helper to connect.
            server.WaitForConnection();

            var formatter = new BinaryFormatter { Binder = new TiposDaMensagem() };
            formatter.Serialize(server, message);

            // Blocks until the helper writes back its reply.
            object retorno = formatter.Deserialize(server);

            // After these closes, any further SendMessage call fails.
            client.Close();
            server.Close();
            return retorno;
        }
    }
}
