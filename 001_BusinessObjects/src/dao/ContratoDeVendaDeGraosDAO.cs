/*
 * Loads grain sales contracts from the database by year, company and client, product, id list or
 * delivery status, and fills each one with display names and totals through the private join
 * helper. Every list-returning lookup, and the single-contract lookup, sends its filtered rows
 * through join, which matches them against the year, company, client, stock item and contract view
 * tables and sorts them by contract date, then number. The remaining methods read the balance
 * still to deliver, save through the base DAO, and list the distinct delivery locations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using Domain.view;

namespace BusinessObjects.dao
{
    public class ContratoDeVendaDeGraosDAO : DAO<ContratoDeVendaDeGraos>
    {
        public List<ContratoDeVendaDeGraos> ListaContratosDoAno(int idAnoAgricola)
        {
            var consulta = db.ContratosDeVendaDeGraos
                .Where(contrato => contrato.IdAnoAgricola == idAnoAgricola)
                .OrderBy(contrato => contrato.DataDoContrato)
                .ThenBy(contrato => contrato.Numero);

            return join(consulta.ToList());
        }

        public List<ContratoDeVendaDeGraos> ListaContratosDaEmpresaECliente(int idEmpresa, int idCliente)
        {
            var consulta = db.ContratosDeVendaDeGraos
                .Where(contrato => contrato.IdEmpresa == idEmpresa && contrato.IdCliente == idCliente)
                .OrderBy(contrato => contrato.DataDoContrato)
                .ThenBy(contrato => contrato.Numero);

            return join(consulta.ToList());
        }

        public List<ContratoDeVendaDeGraos> Lista(int idAnoAgricola, int idItemDeEstoque, int idCliente)
        {
            var consulta = db.ContratosDeVendaDeGraos
                .Where(contrato => contrato.IdAnoAgricola == idAnoAgricola && contrato.IdItemDeEstoque == idItemDeEstoque && contrato.IdCliente == idCliente)
                .OrderBy(contrato => contrato.DataDoContrato)
                .ThenBy(contrato => contrato.Numero);

            return join(consulta.ToList());
        }

        /// <summary>
        /// The id list becomes a Contains filter in the query; join still sorts the result by date
        /// and number, so no OrderBy is needed here.
        /// </summary>
        public List<ContratoDeVendaDeGraos> Lista(IEnumerable<int> idsContratos)
        {
            var consulta = db.ContratosDeVendaDeGraos.Where(contrato => idsContratos.Contains(contrato.Id));

            return join(consulta.ToList());
        }

        /// <summary>
        /// Only contracts whose Situacao is exactly "Entregando" qualify, across every agricultural
        /// year.
        /// </summary>
        public List<ContratoDeVendaDeGraos> ListaContratosComEntregaAutorizada(int idItemDeEstoque, int idCliente)
        {
            var consulta = db.ContratosDeVendaDeGraos
                .Where(contrato => contrato.IdItemDeEstoque == idItemDeEstoque && contrato.IdCliente == idCliente && contrato.Situacao == "Entregando")
                .OrderBy(contrato => contrato.DataDoContrato)
                .ThenBy(contrato => contrato.Numero);

            return join(consulta.ToList());
        }

        /// <summary>
        /// Returns null when no contract has this id, and also when join finds no matching row in
        /// any one of its joined tables.
        /// </summary>
        public ContratoDeVendaDeGraos Consulta(int id)
        {
            var consulta = db.ContratosDeVendaDeGraos.Where(contrato => contrato.Id == id);

            var contratos = join(consulta.ToList());

            return contratos.FirstOrDefault();
        }

        /// <summary>
        /// Reads the negotiated volume from the contract and the delivered and in-transit volumes
        /// from the view, e.g. 1000 negotiated, 600 delivered and 150 in transit gives 250 left to
        /// deliver. The inner join means a contract with no view row also throws.
        /// </summary>
        public decimal ConsultaSaldoAEntregar(int id)
        {
            var consulta = from c in db.ContratosDeVendaDeGraos.Cast<ContratoDeVendaDeGraos>()
                           join v in db.GetTable<ViewContratoDeVendaDeGraos>() on c.Id equals v.IdContrato
                           where c.Id == id
                           select new
                           {
                               c.VolumeNegociado,
                               v.VolumeEntregue,
                               v.VolumeEmTransito
                           };
            
            var result = consulta.FirstOrDefault();

            if (result == null)
            {
                throw new Exception("Contrato de venda não encontrado");
            }
            
            return result.VolumeNegociado - result.VolumeEntregue - result.VolumeEmTransito;
        }

        /// <summary>
        /// Any exception from Save is rethrown unchanged, keeping its original stack trace.
        /// </summary>
        public ContratoDeVendaDeGraos Salva(ContratoDeVendaDeGraos contratoDeVendaDeGraos)
        {
            try
            {
                return Save(contratoDeVendaDeGraos);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rows with a null LocalDeEntrega are excluded, and Distinct collapses repeated locations
        /// into one entry each.
        /// </summary>
        public List<string> ListaLocaisDeEntrega()
        {
            var consulta = db.ContratosDeVendaDeGraos
                .Where(contrato => contrato.LocalDeEntrega != null)
                .OrderBy(contrato => contrato.LocalDeEntrega)
            .Select(contrato => contrato.LocalDeEntrega);

            return consulta.Distinct().ToList();
        }

        /// <summary>
        /// Because contratos is a List, these are in-memory LINQ joins: each joined table is read
        /// in full and matched by key. Every join is an inner join, so a contract with no matching
        /// year, company, client, stock item or view row is dropped from the result.
        /// </summary>
        private List<ContratoDeVendaDeGraos> join(List<ContratoDeVendaDeGraos> contratos)
        {
            //fazendo o "join" aqui veio mais rápido
            var consulta = contratos
                .Join(db.GetTable<AnoAgricola>(),
                    contrato => contrato.IdAnoAgricola,
                    ano => ano.Id,
                    (contrato, ano) => new { contrato, ano })
                .Join(db.Empresas,
                    a => a.contrato.IdEmpresa,
                    empresa => empresa.Id,
                    (a, empresa) => new { a, empresa })
                .Join(db.GetTable<ClienteFornecedorEntity>(),
                    a => a.a.contrato.IdCliente,
                    cliente => cliente.Id,
                    (a, cliente) => new { a, cliente })
                .Join(db.GetTable<ItemDeEstoque>(),
                    a => a.a.a.contrato.IdItemDeEstoque,
                    produto => produto.Id,
                    (a, produto) => new { a, produto })
                .Join(db.GetTable<ViewContratoDeVendaDeGraos>(),
                    a => a.a.a.a.contrato.Id,
                    viewContrato => viewContrato.IdContrato,
                    (a, viewContrato) => new { a, viewContrato })
                .OrderBy(a => a.a.a.a.a.contrato.DataDoContrato)
                .ThenBy(a => a.a.a.a.a.contrato.Numero)
                .Select(a => new { contrato = a.a.a.a.a.contrato, ano = a.a.a.a.a.ano, empresa = a.a.a.a.empresa, cliente = a.a.a.cliente, produto = a.a.produto, viewContrato = a.viewContrato });

            // The loop writes the looked-up values onto the contract objects taken from the input
            // list. The returned list holds those same objects, so it carries the filled fields.
            contratos = new List<ContratoDeVendaDeGraos>();
            foreach (var row in consulta)
            {
                row.contrato.NomeDoAnoAgricola = row.ano.AnoFormatado;
                row.contrato.NomeDaEmpresa = row.empresa.Nome;
                row.contrato.NomeDoCliente = row.cliente.Nome;
                row.contrato.NomeDoProduto = row.produto.Nome;
                // Both product name fields take the stock item's Nome, because the product is the
                // stock item joined by IdItemDeEstoque.
                row.contrato.NomeDoItemDeEstoque = row.produto.Nome;

                // These totals come from the contract view, which is also the source of
                // ConsultaSaldoAEntregar's delivered and in-transit volumes.
                row.contrato.VolumeEntregue = row.viewContrato.VolumeEntregue;
                row.contrato.VolumeEmTransito = row.viewContrato.VolumeEmTransito;

                row.contrato.VolumeFaturado = row.viewContrato.VolumeFaturado;
                row.contrato.ValorAdiantamentos = row.viewContrato.ValorAdiantamentos;
                row.contrato.ValorBrutoFaturado = row.viewContrato.ValorBrutoFaturado;
                row.contrato.ValorLiquidoFaturado = row.viewContrato.ValorLiquidoFaturado;
                row.contrato.ValorPrincipalRecebido = row.viewContrato.ValorPrincipalRecebido;
                row.contrato.ValorLiquidoRecebido = row.viewContrato.ValorLiquidoRecebido;

                row.contrato.VolumeFixadoCBOT = row.viewContrato.VolumeFixadoCBOT;
                row.contrato.VolumeFixadoPremio = row.viewContrato.VolumeFixadoPremio;
                row.contrato.VolumeFixadoCustos = row.viewContrato.VolumeFixadoCustos;
                row.contrato.VolumeFixadoCambio = row.viewContrato.VolumeFixadoCambio;
                row.contrato.VolumeFixadoFlatDolares = row.viewContrato.VolumeFixadoFlatDolares;
                row.contrato.VolumeFixadoFlatReais = row.viewContrato.VolumeFixadoFlatReais;

                row.contrato.ValorMedioCBOT = row.viewContrato.ValorMedioCBOT;
                row.contrato.ValorMedioPremio = row.viewContrato.ValorMedioPremio;
                row.contrato.ValorMedioCustos = row.viewContrato.ValorMedioCustos;
                row.contrato.ValorMedioCambio = row.viewContrato.ValorMedioCambio;
                row.contrato.ValorMedioFlatDolares = row.viewContrato.ValorMedioFlatDolares;
                row.contrato.ValorMedioFlatReais = row.viewContrato.ValorMedioFlatReais;

                // Deliveries and due dates are not loaded here. Each contract gets empty lists, so
                // callers see no deliveries instead of null.
                row.contrato.Entregas = new List<EntregaDeContratoDeVendaDeGraos>();
                row.contrato.Vencimentos = new List<VencimentoDeContratoDeVendaDeGraos>();

                contratos.Add(row.contrato);
            }

            // Enumerating consulta again runs the joins and sorting a second time. Since the
            // contracts come from the input list, they are the same objects already filled in the
            // loop above.
            return consulta.Select(row => row.contrato).ToList();
        }
    }
}
