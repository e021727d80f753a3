/*
 * Builds a service receipt for one client. The header comes from the client's registration and
 * address, and the due date, client id and company id come from the first billable item. Each
 * billable item becomes one receipt item that keeps a reference to its source. Account and
 * business-unit names are looked up by id and become an empty string when not found.
 */
namespace Domain.factory {
    using System.Linq;
    using Domain.bo;
    using Domain.proxy;
    using System;
    using RENRAVO.Infra.TypeExtension;
    using System.Collections.Generic;
    public class ReciboDeServicosFactory {
        public ReciboDeServicos Cria(ClienteFornecedorBO cliente, string nomeDaEmpresa, IEnumerable<Faturavel> faturaveis, 
            IDictionary<int,ContaContabilBO> contasContabeis, IEnumerable<UnidadeDeNegocioBO> unidadesDeNegocio) {
            var recibo = new ReciboDeServicos();
            // Indexes the units by Id for the lookups in the loop; duplicate ids make ToDictionary
            // throw.
            var unidades = unidadesDeNegocio.ToDictionary(u => u.Id);
            recibo.CnpjDoCliente                      = cliente.Cnpj;
            recibo.CpfDoCliente                       = cliente.Cpf;
            recibo.DataDeEmissao                      = DateTime.Today;
            // First() throws an InvalidOperationException when faturaveis is empty, so at least
            // one item is required. Only the first item's due date is used, even if others differ.
            recibo.DataDeVencimento                   = faturaveis.First().DataDeVencimento;
            recibo.EnderecoDoClienteBairro            = cliente.Bairro;
            recibo.EnderecoDoClienteCep               = cliente.Cep;
            recibo.EnderecoDoClienteComplemento       = cliente.Complemento;
            recibo.EnderecoDoClienteLogradouro        = cliente.Logradouro;
            // The client's Municipio is read directly for the city name and the state code.
            recibo.EnderecoDoClienteNomeDoMunicipio   = cliente.Municipio.Nome;
            recibo.EnderecoDoClienteNumero            = cliente.Numero;
            recibo.EnderecoDoClienteSiglaDoEstado     = cliente.Municipio.SiglaDoEstado;
            // Client and company ids come from the first billable item, not from the cliente
            // argument.
            recibo.IdCliente                          = faturaveis.First().IdCliente;
            recibo.IdEmpresa                          = faturaveis.First().IdEmpresa;
            recibo.InscricaoEstadualDoCliente         = cliente.InscricaoEstadual;
            recibo.NomeDaEmpresa                      = nomeDaEmpresa;
            recibo.NomeDoCliente                      = cliente.Nome;
            recibo.Itens                              = new System.ComponentModel.BindingList<global::Domain.bo.ReciboDeServicos.Item>();
            foreach (var faturavel in faturaveis) {
                var item = new ReciboDeServicos.Item();
                // Missing ids are looked up without throwing. A revenue account or unit that is
                // not found leaves its name as String.Empty, while the id is still copied from the
                // billable item.
                var conta = contasContabeis.ContainsKey(faturavel.IdContaDeReceita) ? contasContabeis[faturavel.IdContaDeReceita] : null;
                var unidade = unidades.ContainsKey(faturavel.IdUnidadeDeNegocio) ? unidades[faturavel.IdUnidadeDeNegocio] : null;
                recibo.Itens.Add(item);
                item.Descricao                        = faturavel.Descricao;
                item.IdContaCredito                   = faturavel.IdContaDeReceita;
                item.IdUnidadeDeNegocio               = faturavel.IdUnidadeDeNegocio;
                item.NomeDaContaDeCredito             = conta == null ? String.Empty : conta.Nome;
                item.NomeDaUnidadeDeNegocio           = unidade == null ? String.Empty : unidade.Nome;
                item.Valor                            = faturavel.ValorTotal;
                // Keeps the source billable object on the item, so it stays reachable from the
                // receipt.
                item.Faturavel                        = faturavel;
            }
            return recibo;
        }

    }
}
