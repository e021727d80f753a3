/*
 * Builds service receipts for listing. montaRecibos reads the headers with company, client address
 * and billing invoice. montaItens reads receipt items with their account and business-unit names.
 * Lista selects one company's month and runs montaRecibos on it. It then passes the list to
 * anexaItens before projecting it to proxy rows, because those rows copy ValorTotal and
 * ValorTotalLiquido from the receipts.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
  public partial class ReciboDeServicosRepository
  {
    /// <summary>
    /// Service receipts with their company, the client's documents and address, the totals of
    /// their items computed by the business object and, once billed, the invoice that holds them. Items are attached apart.
    /// </summary>
    private List<ReciboDeServicos> montaRecibos(IQueryable<ReciboDeServicosEntity> recibos)
    {
      // Company and client are inner joins, so a receipt missing either is left out. The invoice
      // is found through invoice items whose origin type is the receipt text and whose IdOrigem is
      // the receipt id. A receipt not billed yet gets null invoice fields, and a receipt found in
      // several such items appears once per item.
      var query = from recibo in recibos
                  join empresa in Db.Empresas on recibo.IdEmpresa equals empresa.Id
                  join cliente in Db.GetTable<ClienteFornecedorEntity>() on recibo.IdCliente equals cliente.Id
                  join municipio in Db.GetTable<Municipio>() on cliente.IdMunicipio equals municipio.Id into municipios
                  from municipio in municipios.DefaultIfEmpty()
                  join uf in Db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals uf.Id into ufs
                  from uf in ufs.DefaultIfEmpty()
                  join itemDeFatura in Db.GetTable<ItemDeFaturaEntity>().Where(i => i.TipoDeOrigem == "RECIBO DE SERVIÇOS") on recibo.Id equals itemDeFatura.IdOrigem into itensDeFatura
                  from itemDeFatura in itensDeFatura.DefaultIfEmpty()
                  join fatura in Db.GetTable<FaturaEntity>() on itemDeFatura.IdFatura equals fatura.Id into faturas
                  from fatura in faturas.DefaultIfEmpty()
                  orderby recibo.DataDeEmissao, recibo.Id
                  select new ReciboDeServicos
                  {
                    // The address fields are copied straight from the client. Only municipality
                    // name and state code need null checks, because only those two joins may find
                    // nothing.
                    Id = recibo.Id,
                    TimeStamp = recibo.TimeStamp,
                    DataDeEmissao = recibo.DataDeEmissao,
                    DataDeVencimento = recibo.DataDeVencimento,
                    IdEmpresa = recibo.IdEmpresa,
                    NomeDaEmpresa = empresa.Nome,
                    IdCliente = recibo.IdCliente,
                    NomeDoCliente = cliente.Nome,
                    CpfDoCliente = cliente.Cpf,
                    CnpjDoCliente = cliente.Cnpj,
                    InscricaoEstadualDoCliente = cliente.InscricaoEstadual,
                    EnderecoDoClienteLogradouro = cliente.Logradouro,
                    EnderecoDoClienteNumero = cliente.Numero,
                    EnderecoDoClienteComplemento = cliente.Complemento,
                    EnderecoDoClienteCep = cliente.Cep,
                    EnderecoDoClienteBairro = cliente.Bairro,
                    EnderecoDoClienteNomeDoMunicipio = municipio == null ? null : municipio.Nome,
                    EnderecoDoClienteSiglaDoEstado = uf == null ? null : uf.Sigla,
                    ValorDoDesconto = recibo.ValorDoDesconto,
                    IdFatura = fatura == null ? (int?)null : fatura.Id,
                    DataDaFatura = fatura == null ? (System.DateTime?)null : fatura.DataDeEmissao,
                    Observacoes = recibo.Observacoes
                  };

      // Ordered by issue date and then by id, so receipts issued on the same day come in id order.
      return query.ToList();
    }

    /// <summary>
    /// Receipt items with the names of their credit account and business unit, in insertion
    /// order.
    /// </summary>
    private List<ReciboDeServicos.Item> montaItens(IQueryable<ItemDeReciboDeServicosEntity> itens)
    {
      // Both joins are left joins, so an item with no account or business unit is still listed,
      // with a null name.
      var query = from item in itens
                  join conta in Db.GetTable<ContaContabil>() on item.IdContaCredito equals conta.Id into contas
                  from conta in contas.DefaultIfEmpty()
                  join unidade in Db.GetTable<UnidadeDeNegocio>() on item.IdUnidadeDeNegocio equals unidade.Id into unidades
                  from unidade in unidades.DefaultIfEmpty()
                  orderby item.Id
                  select new ReciboDeServicos.Item
                  {
                    Id = item.Id,
                    TimeStamp = item.TimeStamp,
                    IdRecibo = item.IdRecibo,
                    IdContaCredito = item.IdContaCredito,
                    IdUnidadeDeNegocio = item.IdUnidadeDeNegocio,
                    NomeDaContaDeCredito = conta == null ? null : conta.Nome,
                    NomeDaUnidadeDeNegocio = unidade == null ? null : unidade.Nome,
                    Descricao = item.Descricao,
                    Valor = item.Valor
                  };

      return query.ToList();
    }
    /// <summary>
    /// The company's receipts issued in the month, with their totals and billing invoice, by
    /// issue date.
    /// </summary>
    public List<Domain.proxy.ReciboDeServicosProxy> Lista(int idEmpresa, int ano, int mes)
    {
      // The month is matched on the year and month parts of the issue date, so any time of day on
      // the last day still counts. A mes outside 1 to 12 simply matches nothing.
      var recibos = Db.GetTable<ReciboDeServicosEntity>()
        .Where(r => r.IdEmpresa == idEmpresa && r.DataDeEmissao.Year == ano && r.DataDeEmissao.Month == mes);

      var lista = montaRecibos(recibos);
      // anexaItens works on the list just built and runs before the projection below, which reads
      // ValorTotal and ValorTotalLiquido.
      anexaItens(lista);

      // Items, client documents, address and company are not carried into the list rows; only the
      // fields shown here reach the proxy.
      return lista.Select(r => new Domain.proxy.ReciboDeServicosProxy
      {
        Id = r.Id,
        DataDeEmissao = r.DataDeEmissao,
        ValorDoDesconto = r.ValorDoDesconto,
        NomeDoCliente = r.NomeDoCliente,
        IdFatura = r.IdFatura,
        DataDaFatura = r.DataDaFatura,
        ValorTotal = r.ValorTotal,
        ValorTotalLiquido = r.ValorTotalLiquido
      }).ToList();
    }
  }
}
