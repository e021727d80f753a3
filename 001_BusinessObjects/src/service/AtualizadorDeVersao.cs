/*
 * Checks at most once per 24 hours whether a newer build is published at the configured download
 * address and, if so, downloads the matching 32- or 64-bit MSI to the temp folder and hands it to
 * a batch script. Executa first gates on elapsed time and on there being no active sessions, then
 * clears sessions, compares versions and starts an asynchronous download.
 * webClient_DownloadFileCompleted later reads the msiPath and logPath fields set by Executa, so
 * both must run on the same instance.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Diagnostics;
namespace BusinessObjects.service
{
	public class AtualizadorDeVersao
	{
		private string msiPath;
		private string logPath;
		private static readonly TimeSpan frequencia = new TimeSpan(24, 0, 0);
		/// <summary>
		/// Starts one period in the past so the first call to Executa passes the time gate; it is
		/// static, so all instances share it.
		/// </summary>
		private static DateTime ultimaVerificacao = DateTime.Now.Subtract(frequencia);
		public void Executa(object stateInfo)
		{
		    try 
            {
                var timeSpan = DateTime.Now.Subtract(ultimaVerificacao);
                if (timeSpan < frequencia)
                {
                    LoggerWriter.Write(String.Format("Última verificação de versão: {0}", ultimaVerificacao.ToString("dd/MM/yyyy HH:mm:ss")));
                    LoggerWriter.Write(String.Format("Tempo decorrido (s): {0}", timeSpan));
                    return;
                }
		        var corte = new TimeSpan(1, 0, 0);
		        var sessoesAtivas = SessionController.ActiveSessionsCount(corte);
		        // Returning here leaves ultimaVerificacao unchanged, so the check is retried on
		        // the next call.
		        if (sessoesAtivas > 0)
		        {
		            LoggerWriter.Write(String.Format("Há {0} sessões ativas.", sessoesAtivas));
		            return;
		        }
		        SessionController.RemoveAllSessions();

                var urlDoArquivoDeVersao = Properties.Settings.Default.EnderecoDownload + "/.versao.txt";
                
				LoggerWriter.Write(String.Format("Recuperando o número da versão de: {0}", urlDoArquivoDeVersao));
				var numeroDaVersaoDisponivel = new WebClient().DownloadString(urlDoArquivoDeVersao).Trim();
				// A malformed version text throws here and is logged by the catch below.
				var versaoDisponivel = new Version(numeroDaVersaoDisponivel.Trim());
				var versaoLocal = Assembly.GetExecutingAssembly().GetName().Version.ToString().Trim();
				var versaoAtual = new Version(versaoLocal);
				// This return also skips the ultimaVerificacao update, so an up-to-date install is
				// checked again on every call.
				if (versaoDisponivel <= versaoAtual)
				{
					LoggerWriter.Write(String.Format("Versão em execução: {0}", versaoLocal));
					LoggerWriter.Write(String.Format("Versão disponível: {0}", numeroDaVersaoDisponivel));
					return;
				}
				var webClient = new WebClient();

				var bits = (IntPtr.Size == 8 ? "64" : "32");
				var nomeArquivo = String.Format("{0}{1}_{2}.msi", Properties.Settings.Default.NomeDoInstalador, bits, numeroDaVersaoDisponivel);
				var enderecoArquivoAtualizacao32or64Bits = String.Format("{0}/servidor/{1}bits/{2}", Properties.Settings.Default.EnderecoDownload, bits, nomeArquivo);
				msiPath = String.Format("{0}{1}", Path.GetTempPath(), nomeArquivo);
				logPath = String.Format("{0}{1}", Path.GetTempPath(), nomeArquivo.Replace(".msi", ".log"));
				LoggerWriter.Write(String.Format("Baixando {0} para {1}{2}",
				                                 enderecoArquivoAtualizacao32or64Bits, Path.GetTempPath(),
				                                 nomeArquivo));

				webClient.DownloadFileCompleted += webClient_DownloadFileCompleted;
                webClient.DownloadFileAsync(new Uri(enderecoArquivoAtualizacao32or64Bits), msiPath);
                // Set once the download has started, not when it finishes, so a failed download
                // waits a full period before the next try.
                ultimaVerificacao = DateTime.Now;
			}
			catch (Exception exception)
			{
				LoggerWriter.Write(String.Format("Falha ao atualizar versão: {0}", exception.Message));
			}
		}
		private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Cancelled || e.Error != null)
			{
				LoggerWriter.Write(String.Format("Falha ao baixar {0}: {1}", msiPath, e.Error != null ? e.Error.Message : "cancelado"));
				return;
			}
			var parameters = String.Format("{0} {1}", msiPath, logPath);
			LoggerWriter.Write(String.Format("Iniciando script: {0}", parameters));
			Process.Start(getBatFilePath(), parameters);
		}
		private string getBatFilePath()
		{
			var path = AppDomain.CurrentDomain.BaseDirectory;
			if (!path.EndsWith(@"\")) path += @"\";
			path = path + "AtualizaVersao.bat";
			return path;
		}
    }
}
