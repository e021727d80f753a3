/*
 * Builds payment notifications for a batch of paid titles and emails them with the matching
 * receipts attached. GeraNotificacoes looks up the company's e-mail template and company record,
 * has a factory create the notifications, hands them to the repository and returns the list.
 * EnviaNotificacoes takes that list with the receipts, resolves the sending account from a system
 * parameter and sends one message per notification. Attachments are chosen per notification by
 * supplier id, so a receipt goes only with a notification whose IdFornecedor matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.factory;
using BusinessObjects.dao;
using BusinessObjects.repository;

namespace BusinessObjects.service
{
    public class NotificacaoDePagamentoService
    {
        public List<NotificacaoDePagamentoBO> GeraNotificacoes(PagamentoDeTitulosBO lote)
        {
            ModeloDeEmail modelo = new ModeloDeEmailDAO().Consulta("Notificação de pagamento", lote.IdEmpresa);

            // A missing template stops the method before anything is created or stored.
            if (modelo == null)
            {
                throw new Exception("Modelo de e-mail para envio das notificações não encontrado");
            }

            EmpresaBO empresa = new EmpresaRepository().ConsultaEmpresa(lote.IdEmpresa);
            NotificacaoDePagamentoFactory factory = new NotificacaoDePagamentoFactory();

            List<NotificacaoDePagamentoBO> notificacoes = factory.CriaNotificacoes(lote, modelo, empresa);
            NotificacaoDePagamentoRepository repository = new NotificacaoDePagamentoRepository();
            // The notifications are passed to the repository before being returned, so a caller
            // that sends them afterwards works with records already handed to storage.
            repository.Inclui(notificacoes);

            return notificacoes;
        }

        public void EnviaNotificacoes(List<NotificacaoDePagamentoBO> notificacoes, List<Recibo> recibos)
        {
            int idConta = new ParametroDeSistemaRepository().ValorDeParametroAsInt("NOTIFICACAO_PGTO_ID_CONTA_DE_EMAIL");
            ContaDeEmail conta = new ContaDeEmailDAO().Consulta(idConta);

            // This check runs once before the loop, so a missing account means no message is sent
            // at all.
            if (conta == null)
            {
                throw new Exception("Conta de e-mail para envio das notificações não encontrada");
            }

            ParametrosParaEmailFactory factory = new ParametrosParaEmailFactory();
            ParametrosParaEMailDTO parametros;
            List<PrototipoDeArquivoDTO> anexos;

            foreach (NotificacaoDePagamentoBO notificacao in notificacoes)
            {
                parametros = factory.CriaEmailDeNotificacaoDePagamento(conta, notificacao);
                anexos = extraiArquivosDeRecibosDoFornecedor(notificacao.IdFornecedor, recibos);

                // An exception from one send leaves the loop, so the notifications after it are
                // not sent.
                EmailSender sender = new EmailSender();
                sender.EnviaComAnexos(parametros, anexos);
            }
        }

        private List<PrototipoDeArquivoDTO> extraiArquivosDeRecibosDoFornecedor(int idFornecedor, List<Recibo> recibos)
        {
            // Where is deferred, so the filter runs again for Any and again for the foreach below.
            // A null receipts list is treated the same as a list with no receipts.
            var recibosDoFornecedor = recibos == null ? null : recibos.Where(r => r.IdFornecedor == idFornecedor);

            if (recibosDoFornecedor == null || recibosDoFornecedor.Any() == false)
            {
                // Callers get null, not an empty list, when the supplier has no receipts.
                return null;
            }
            
            List<PrototipoDeArquivoDTO> arquivos = new List<PrototipoDeArquivoDTO>();
            PrototipoDeArquivoDTO arquivo;
            
            foreach (Recibo recibo in recibosDoFornecedor)
            {
                arquivo = new PrototipoDeArquivoDTO();
                arquivo.Conteudo = recibo.Texto;
                // The #000 format pads to at least three digits: Id 7 gives Recibo007.rtf, and Id
                // 1234 gives Recibo1234.rtf.
                arquivo.Nome = String.Format("Recibo{0}.rtf", recibo.Id.ToString("#000"));
                arquivo.Tipo = Domain.vo.MimeTypeVO.rtf.Tipo;

                arquivos.Add(arquivo);
            }

            return arquivos;
        }
    }
}
