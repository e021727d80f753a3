/*
 * Produces bank slip objects in two ways: montaBoletos reads stored slips from a query the caller
 * supplies, and geraBoletos creates and stores new slips for a list of receivables. Generation
 * shares state with the current account, whose next number it advances, and with the receivables,
 * which receive the full number. Its order matters: the full numbers must be set on the entities
 * before the single SubmitChanges, the account cache is dropped after it, and the generated Ids
 * exist only once the submit has run.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessObjects.cache;
using Domain.bo;
using Domain.entity;

namespace BusinessObjects.repository
{
    public partial class BoletoBancarioRepository
    {
        /// <summary>
        /// Stored slips, with the invoice of their receivable.
        /// </summary>
        private List<BoletoBancario> montaBoletos(IQueryable<BoletoBancarioEntity> queryBase)
        {
            // IdFatura comes from a subquery on the slip's receivable and takes its type's default
            // when no receivable matches.
            var query = from boleto in queryBase
                        select new BoletoBancario
                        {
                            Id = boleto.Id,
                            IdContaCorrente = boleto.IdContaCorrente,
                            IdEmpresa = boleto.IdEmpresa,
                            CodigoDoBanco = boleto.CodigoDoBanco,
                            CodigoDaAgencia = boleto.CodigoDaAgencia,
                            NumeroDaContaCorrente = boleto.NumeroDaContaCorrente,
                            CodigoDoCedente = boleto.CodigoDoCedente,
                            NossoNumero = boleto.NossoNumero,
                            NossoNumeroCompleto = boleto.NossoNumeroCompleto,
                            IdContaAReceber = boleto.IdContaAReceber,
                            IdFatura = Db.GetTable<ContaAReceber>().Where(c => c.Id == boleto.IdContaAReceber).Select(c => c.IdFatura).FirstOrDefault(),
                            Demonstrativo = boleto.Demonstrativo,
                            NomeDoSacado = boleto.NomeDoSacado,
                            CNPJDoSacado = boleto.CNPJDoSacado,
                            CPFDoSacado = boleto.CPFDoSacado,
                            EnderecoDoSacado = boleto.EnderecoDoSacado,
                            BairroDoSacado = boleto.BairroDoSacado,
                            CidadeDoSacado = boleto.CidadeDoSacado,
                            EstadoDoSacado = boleto.EstadoDoSacado,
                            CepDoSacado = boleto.CepDoSacado,
                            DataDoDocumento = boleto.DataDoDocumento,
                            DataDeVencimento = boleto.DataDeVencimento,
                            Valor = boleto.Valor,
                            ValorAbatimento = boleto.ValorAbatimento,
                            ValorDesconto = boleto.ValorDesconto,
                            ValorJuros = boleto.ValorJuros,
                            ValorMulta = boleto.ValorMulta,
                            ValorOutrosAcrescimos = boleto.ValorOutrosAcrescimos,
                            ValorFinal = boleto.ValorFinal,
                            Aceite = boleto.Aceite,
                            TipoDeDocumento = boleto.TipoDeDocumento,
                            InstrucoesCaixa = boleto.InstrucoesCaixa
                        };

            return query.ToList();
        }
        /// <summary>
        /// Issues one slip per receivable on the current account: the drawee (sacado) data come
        /// from the client, the value is the balance still to receive and each slip takes the
        /// account's next "nosso número", which is then advanced keeping its width. The slips are
        /// stored and returned with their Ids, with the full number with the bank's check digit as
        /// the slip library computes it with the account's collection licence (also kept on the
        /// receivable, which return files are settled by).
        /// </summary>
        private List<BoletoBancario> geraBoletos(List<ContaAReceber> contasAReceber, int idContaCorrente)
        {
            // The account supplies the bank, agency, cedente code, acceptance flag, cashier
            // instructions and the counter, so no slip can be issued without it.
            var contaCorrente = Db.GetTable<ContaCorrente>().Where(c => c.Id == idContaCorrente).FirstOrDefault();

            if (contaCorrente == null)
                throw new System.Exception("Conta corrente não encontrada!");

            // The bank code is null when the bank row is absent.
            var codigoDoBanco = Db.GetTable<Banco>().Where(b => b.Id == contaCorrente.IdBanco).Select(b => b.Codigo).FirstOrDefault();

            // Drawees are fetched once for all distinct clients rather than once per receivable.
            var idsClientes = contasAReceber.Select(c => c.IdCliente).Distinct().ToList();
            // Left joins to municipality and state, so a client without them still yields a
            // drawee, with a null city or state.
            var sacados = (from cliente in Db.GetTable<ClienteFornecedorEntity>()
                           where idsClientes.Contains(cliente.Id)
                           join municipio in Db.GetTable<Municipio>() on cliente.IdMunicipio equals municipio.Id into municipios
                           from municipio in municipios.DefaultIfEmpty()
                           join uf in Db.GetTable<UnidadeDaFederacao>() on municipio.IdEstado equals uf.Id into ufs
                           from uf in ufs.DefaultIfEmpty()
                           select new { cliente, NomeDoMunicipio = municipio == null ? null : municipio.Nome, SiglaDoEstado = uf == null ? null : uf.Sigla })
                          .ToDictionary(s => s.cliente.Id);

            long proximoNossoNumero;
            // TryParse leaves 0 when the stored number is empty or not numeric. The width keeps
            // the stored length, leading zeros included, so "00041" gives 41 and width 5.
            long.TryParse(contaCorrente.ProximoNossoNumero, out proximoNossoNumero);
            var largura = string.IsNullOrEmpty(contaCorrente.ProximoNossoNumero) ? 0 : contaCorrente.ProximoNossoNumero.Length;

            var boletos = new List<BoletoBancario>();
            var entities = new List<BoletoBancarioEntity>();

            foreach (var contaAReceber in contasAReceber)
            {
                // A receivable whose client was not found gets a slip with all drawee fields null.
                var sacado = sacados.ContainsKey(contaAReceber.IdCliente) ? sacados[contaAReceber.IdCliente] : null;

                // Example: with the counter at "00041", the first slip takes "00041" and the
                // second "00042". The address joins street, number and complement and skips empty
                // parts, so "Rua A", "10" and "" give "Rua A, 10". CNPJ or CPF is filled according
                // to Juridica. IdNotaFiscal is 0 unless the receivable comes from "NF Saída" with
                // an origin id.
                var boleto = new BoletoBancario
                {
                    IdContaCorrente = contaCorrente.Id,
                    IdEmpresa = contaCorrente.IdEmpresa,
                    CodigoDoBanco = codigoDoBanco,
                    CodigoDaAgencia = contaCorrente.CodigoAgencia,
                    NumeroDaContaCorrente = contaCorrente.Numero,
                    CodigoDoCedente = contaCorrente.CodigoDoCedente,
                    NossoNumero = proximoNossoNumero.ToString().PadLeft(largura, '0'),
                    IdContaAReceber = contaAReceber.Id,
                    IdFatura = contaAReceber.IdFatura,
                    IdNotaFiscal = contaAReceber.Origem == "NF Saída" && contaAReceber.IdOrigem.HasValue ? contaAReceber.IdOrigem.Value : 0,
                    NomeDoSacado = sacado == null ? null : sacado.cliente.Nome,
                    CNPJDoSacado = sacado == null || !sacado.cliente.Juridica ? null : sacado.cliente.Cnpj,
                    CPFDoSacado = sacado == null || sacado.cliente.Juridica ? null : sacado.cliente.Cpf,
                    EnderecoDoSacado = sacado == null ? null : string.Join(", ", new[] { sacado.cliente.Logradouro, sacado.cliente.Numero, sacado.cliente.Complemento }.Where(p => !string.IsNullOrEmpty(p))),
                    BairroDoSacado = sacado == null ? null : sacado.cliente.Bairro,
                    CidadeDoSacado = sacado == null ? null : sacado.NomeDoMunicipio,
                    EstadoDoSacado = sacado == null ? null : sacado.SiglaDoEstado,
                    CepDoSacado = sacado == null ? null : sacado.cliente.Cep,
                    DataDoDocumento = System.DateTime.Today,
                    DataDeVencimento = contaAReceber.DataVencimento,
                    Valor = contaAReceber.SaldoAReceber,
                    ValorFinal = contaAReceber.SaldoAReceber,
                    Aceite = contaCorrente.Aceite ? "S" : "N",
                    InstrucoesCaixa = contaCorrente.InstrucoesCaixa,
                    NomeLogotipo = contaCorrente.NomeLogotipoBoleto
                };

                // The counter advances after each slip, so it ends one past the last number used.
                proximoNossoNumero++;

                // The entity is queued for insert now but written only by the SubmitChanges below,
                // together with the account and the receivables.
                var entity = new BoletoBancarioEntity();
                new Domain.adapter.BoletoBancarioAdapter().Adapta(boleto, entity);
                Db.GetTable<BoletoBancarioEntity>().InsertOnSubmit(entity);

                boletos.Add(boleto);
                entities.Add(entity);
            }

            // PadLeft only widens, never truncates: counter 100 with width 2 stays "100". The
            // tracked account row is saved by the same submit.
            contaCorrente.ProximoNossoNumero = proximoNossoNumero.ToString().PadLeft(largura, '0');

            boletos = new BrinoVel.MitaLiaFacade().GeraNossoNumero(new ContaCorrenteRepository().ConsultaLicencaCobranca(idContaCorrente), boletos);
            // The returned list is paired with entities and contasAReceber by position, so it must
            // keep the count and order of the slips passed in.
            for (int i = 0; i < boletos.Count; i++)
                entities[i].NossoNumeroCompleto = contasAReceber[i].NossoNumero = boletos[i].NossoNumeroCompleto;

            // One submit stores the slips, the new counter and the receivables' numbers together.
            Db.SubmitChanges();
            // The cached account is read again, with its new next number and TimeStamp.
            CacheProvider.RecuperaCache(Db.Connection.Database).ContasCorrentes = null;

            // Keys generated for the inserted rows are on the entities only after the submit, so
            // they are copied to the slips here.
            for (int i = 0; i < boletos.Count; i++)
                boletos[i].Id = entities[i].Id;

            return boletos;
        }
    }
}
