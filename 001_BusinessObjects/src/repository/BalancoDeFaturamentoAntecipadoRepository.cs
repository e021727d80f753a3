using System.Linq;
using Domain.bo;
using Domain.view;

namespace BusinessObjects.repository
{
    /// <summary>
    /// Balance of advance billing per company and client (credits billed in advance against the
    /// debits that used them).
    /// </summary>
    public class BalancoDeFaturamentoAntecipadoRepository : RepositoryBase
    {
        /// <summary>
        /// The rows of the chosen companies, kept when they have a balance and "com saldo" was
        /// asked for, or have none and "sem saldo" was asked for; by company and client. The total
        /// row is computed by the business object.
        /// </summary>
        public BalancoDeFaturamentoAntecipado Consulta(BalancoDeFaturamentoAntecipado.Filtro filtro)
        {
            var idsEmpresas = filtro.IdsEmpresas ?? new System.Collections.Generic.List<int>();
            var comSaldo = filtro.ConsiderarComSaldo;
            var semSaldo = filtro.ConsiderarSemSaldo;

            var detalhes = (from linha in Db.GetTable<BalancoDeFaturamentoAntecipadoView>()
                            where idsEmpresas.Contains(linha.IdEmpresa)
                                  && ((comSaldo && linha.ValorCreditos != linha.ValorDebitos) || (semSaldo && linha.ValorCreditos == linha.ValorDebitos))
                            orderby linha.NomeDaEmpresa, linha.NomeDoCliente
                            select new BalancoDeFaturamentoAntecipado.Detalhe
                            {
                                IdEmpresa = linha.IdEmpresa,
                                IdCliente = linha.IdCliente,
                                NomeDaEmpresa = linha.NomeDaEmpresa,
                                NomeDoCliente = linha.NomeDoCliente,
                                NomeFantasiaDoCliente = linha.NomeFantasiaDoCliente,
                                ValorCreditos = linha.ValorCreditos,
                                ValorDebitos = linha.ValorDebitos
                            }).ToList();

            var balanco = new BalancoDeFaturamentoAntecipado();
            balanco.CarregaDetalhes(detalhes);
            return balanco;
        }
    }
}
