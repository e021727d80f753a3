/*
 * Builds the list of system notifications for a user, showing only the kinds whose interface
 * element id is among the permissions of the user's profile. Each kind is checked in turn, and the
 * list keeps that order. First comes one notification per unseen version bulletin, then one
 * summary per overdue-count check that returned more than zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;
using BusinessObjects.repository;

namespace BusinessObjects.builder
{
    public class NotificacoesDoSistemaBuilder
    {
        public List<NotificacaoDoSistema> ListaNotificacoes(int idUsuario, int idPerfil)
        {
            var notificacoes = new List<NotificacaoDoSistema>();

            var idsFuncionalidades = new List<int>();
            idsFuncionalidades.Add(505);
            idsFuncionalidades.Add(493);
            idsFuncionalidades.Add(494);
            idsFuncionalidades.Add(495);
            idsFuncionalidades.Add(496);

            // Permissions are keyed by interface element id; ToDictionary throws if a profile
            // lists the same id twice.
            var permissoes = new PermissaoPorFuncionalidadeRepository().ListaPermissoes(idPerfil).ToDictionary(p => p.IdElementoDeInterface);

            if (permissoes.ContainsKey(505))
            {
                // Unseen bulletins are fetched for the user, not the profile, and each becomes its
                // own notification with IdOrigem set to the bulletin id.
                var boletimVersao = new BoletimDeVersaoRepository().ListaBoletinsNaoVisualizados(idUsuario);

                foreach (var boletim in boletimVersao)
                {
                    var notificacao = new NotificacaoDoSistema("Instalada nova versão");
                    notificacao.IdOrigem = boletim.Id;
                    notificacao.Descricao = String.Format("Instalada a versão {0}", boletim.Versao);
                    notificacoes.Add(notificacao);
                }
            }
            
            if (permissoes.ContainsKey(493))
            {
                var qtd = new ContaAPagarRepository().ConsultaQuantidadeDePrevisoesVencidas();
                // A count check adds a notification only when the count is above zero, with the
                // count in its text; 3 gives "3 previsões de contas a pagar vencidas".
                if (qtd > 0)
                {
                    var notificacao = new NotificacaoDoSistema("Previsões de contas a pagar vencidas");
                    notificacao.Descricao = string.Format("{0} previsões de contas a pagar vencidas", qtd);
                    notificacoes.Add(notificacao);
                }
            }

            if (permissoes.ContainsKey(494))
            {
                var qtd = new ContaAPagarRepository().ConsultaQuantidadeDeTitulosVencidos();
                if (qtd > 0)
                {
                    var notificacao = new NotificacaoDoSistema("Títulos a pagar vencidos");
                    notificacao.Descricao = String.Format("{0} títulos a pagar vencidos", qtd);
                    notificacoes.Add(notificacao);
                }
            }

            if (permissoes.ContainsKey(495))
            {
                // The receivable checks mirror the payable ones but query the receivables
                // repository.
                var qtd = new ContaAReceberRepository().ConsultaQuantidadeDePrevisoesVencidas();
                if (qtd > 0)
                {
                    var notificacao = new NotificacaoDoSistema("Previsões de contas a receber vencidas");
                    notificacao.Descricao = String.Format("{0} previsões de contas a receber vencidas", qtd);
                    notificacoes.Add(notificacao);
                }
            }

            if (permissoes.ContainsKey(496))
            {
                var qtd = new ContaAReceberRepository().ConsultaQuantidadeDeTitulosVencidos();
                if (qtd > 0)
                {
                    var notificacao = new NotificacaoDoSistema("Títulos a receber vencidos");
                    notificacao.Descricao = String.Format("{0} títulos a receber vencidos", qtd);
                    notificacoes.Add(notificacao);
                }
            }    




            // Empty when the profile holds none of the checked permissions or no check found
            // anything.
            return notificacoes;
        }
    }
}
