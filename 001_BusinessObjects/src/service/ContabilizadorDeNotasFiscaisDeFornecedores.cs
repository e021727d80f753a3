/*
 * Builds the accounting entry for a supplier invoice, reusing and clearing any existing
 * "NotaFiscalDeFornecedor" entry. It saves the entry unless its total disagrees with the invoice
 * and the current user's profile lacks the checked permission; in that case the stored entry is
 * deleted instead.
 */
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.interfaces;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.vo;
using BusinessObjects.repository;

namespace BusinessObjects.service
{
    public class ContabilizadorDeNotasFiscaisDeFornecedores
    {
        public void ContabilizaNota(NotaFiscalDeFornecedorBO nota)
        {
            var customizacaoDORNEVO = new ParametroDeSistemaRepository().ValorDeParametroAsBool("DORNEVO_CUSTOMIZACAO_COMPRAS");
            nota.LancamentoContabil =
                new LancamentoContabilRepository().Consulta("NotaFiscalDeFornecedor", nota.Id)
                ?? new LancamentoContabilBO();
            // The cleared entry keeps its record, but its old reference date must still pass
            // validation first.
            if (nota.LancamentoContabil.Id > 0)
            {
                new LancamentoContabilValidator().Valida(nota.LancamentoContabil.DataReferencia.Value);
                nota.LancamentoContabil.Partidas.Clear();
            }
            new LancamentoContabilValidator().Valida(nota.DataDeEntrada);
            // Modificação criada para evitar erro ao finalizar Frete de Compras/Compra Notas Fiscais
            var vertical = new ParametroDeSistemaRepository().ValorDeParametro("VERTICAL");
            nota.IdAnoAgricola = vertical == "Agrícola" ? nota.IdAnoAgricola : new AnoAgricolaRepository().ConsultaOuCriaAno(nota.DataDeEntrada).Id;
            // Example for the check below, with the customization on: net 1000, non-reimbursable
            // 50, total discounts 30, discount 20 and retentions 10 give an expected 1010. With
            // the customization off, the 30 is left out and 980 is expected.
            new LancamentoContabilFactory().Monta(nota.LancamentoContabil, nota, new Repositorio());
            // The entry must total the invoice's net value minus the non-reimbursable part, plus
            // the discounts and retentions, with the total discounts counted only when the DORNEVO
            // customization is on.
            if (nota.LancamentoContabil.Valor != nota.ValorLiquido - nota.ValorNaoReembolsavel + (customizacaoDORNEVO ? nota.ValorTotalDosDescontos : 0) + nota.ValorDoDesconto + nota.ValorTotalDasRetencoes)
            {
                var usuario = new BusinessObjects.manager.UsuarioManager().Consulta(WorkingUnit.GetDb().IdUsuario);
                var permissao = new PermissaoPorFuncionalidadeRepository().ConsultaPermissao(usuario.IdPerfil, 223);
                if (permissao == null)
                {
                    // Without the permission, a mismatched entry is removed, including one saved
                    // earlier for this invoice, and the method returns without saving. With the
                    // permission, the mismatched entry is saved as built.
                    new LancamentoContabilRepository().Exclui("NotaFiscalDeFornecedor", nota.Id);
                    return;
                }
            }
            new LancamentoContabilRepository().Salva(nota.LancamentoContabil);
        }
    }
}
