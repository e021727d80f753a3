/*
 * Creates or rebuilds the accounting entry for a supplier invoice's freight, keyed by the
 * "FreteDeCompra" type and the invoice Id, then saves it.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.factory;
using Domain.interfaces;
using BusinessObjects.dao;
using BusinessObjects.repository;
using Domain.dto;

namespace BusinessObjects.service
{
    public class ContabilizadorDeFretesDeCompras
    {
        public void Contabiliza(ConhecimentoDeTransporteBO conhecimento, NotaFiscalDeFornecedorBO nota)
        {
            var repo = new LancamentoContabilRepository();
            var lancamento =
                repo.Consulta("FreteDeCompra", nota.Id)
                ?? new LancamentoContabilBO();
            // If an entry already exists, its old reference date is validated before its partidas
            // are cleared, so both that date and the invoice's entry date must pass.
            if (lancamento.Id > 0)
            {
                new LancamentoContabilValidator().Valida(lancamento.DataReferencia.Value);
                lancamento.Partidas.Clear();
            }
            new LancamentoContabilValidator().Valida(nota.DataDeEntrada);
            var idsCentros = conhecimento.ClassificacaoContabil.Itens.Where(i => i.IdCentroDeCustos.HasValue).Select(i => i.IdCentroDeCustos.Value).Distinct().ToList();
            var mapaCentros = new CentroDeCustoDAO().Lista(idsCentros).ToDictionary(c => (int)c.Id);
            var parametroRepository = new ParametroDeSistemaRepository();
            // Modificação criada para evitar erro ao finalizar Frete de Compras/Compra Notas Fiscais
            var vertical = parametroRepository.ValorDeParametro("VERTICAL");
            // Outside the "Agrícola" vertical, the invoice's year is replaced by the year found or
            // created for its entry date.
            nota.IdAnoAgricola = vertical == "Agrícola" ? nota.IdAnoAgricola : new AnoAgricolaRepository().ConsultaOuCriaAno(nota.DataDeEntrada).Id;
            // IdTransportadora.Value throws if no carrier is set on the freight document.
            var fornecedor = new ClienteFornecedorRepository().ConsultaClienteFornecedor(conhecimento.IdTransportadora.Value);
            new LancamentoContabilFactory().Monta(lancamento, conhecimento, nota, fornecedor, mapaCentros);
            repo.Salva(lancamento);
        }
    }
}
