/*
 * Applies a grain classification table to weighing discounts. For each variable, the observed
 * percentage is spread over the table's tolerance bands, each band charges its own unit discount,
 * and the total becomes a discount weight. The constructor copies the table's parameters into
 * per-variable band lists sorted by tolerance, and each calculation overwrites those band objects.
 * CalculaDescontos walks the variables in precedence order, so a variable whose base excludes
 * other variables' discounts relies on those coming earlier and already having their PesoDesconto
 * set in the same pass. The entity overload converts the discounts to DTOs, runs the same
 * calculation and copies the three results back.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.dto;
using Domain.entity;
using Domain.factory;

namespace Domain.service
{
    public class ClassificacaoDeGraosService
    {
        public TabelaDeClassificacaoDeGraosDTO Tabela { get; private set; }

        public ClassificacaoDeGraosService(TabelaDeClassificacaoDeGraosDTO tabela)
        {
            Tabela = tabela;

            // Builds one DescontoPorFaixa per table variable. calculaDesconto finds it with
            // Single, so a discount for a variable missing from the table throws
            // InvalidOperationException.
            descontosPorFaixa = new List<DescontoPorFaixa>();

            // Configura faixas de desconto para cada variável
            foreach (var variavel in tabela.Variaveis)
            {
                var descontoPorFaixa = new DescontoPorFaixa();

                descontoPorFaixa.IdVariavel = variavel.Id;

                descontoPorFaixa.Faixas = new List<FaixaDeDesconto>();

                // Ordena os parâmetros por tolerância
                var parametrosOrdenados = variavel.Parametros.OrderBy(p => p.Tolerancia).ToList();

                // Bands must be in ascending tolerance order for calculaDesconto, which measures
                // each band as the gap from the previous one.
                foreach (var parametro in parametrosOrdenados)
                {
                    var faixa = new FaixaDeDesconto();

                    faixa.Tolerancia = parametro.Tolerancia;
                    faixa.DescontoUnitario = parametro.Desconto;

                    descontoPorFaixa.Faixas.Add(faixa);
                }

                descontosPorFaixa.Add(descontoPorFaixa);
            }
        }

        public void CalculaDescontos(int pesoLiquido, IEnumerable<RomaneioDeEntradaDTO.Desconto> descontos)
        {
            foreach (var variavel in Tabela.VariaveisEmOrdemDePrecedencia)
            {
                RomaneioDeEntradaDTO.Desconto desconto = descontos.FirstOrDefault(d => d.IdVariavel == variavel.Id);
                if (desconto != null)
                {
                    // Deducoes lists the variables whose discount weights are subtracted from the
                    // net weight before this variable's discount is computed.
                    var idsVariaveisADeduzir = variavel.Deducoes.Select(e => e.IdVariavelDeducao).ToList();
                    if (!idsVariaveisADeduzir.Any())
                    {
                        calculaDesconto(pesoLiquido, desconto);
                    }
                    else
                    {
                        var descontosADeduzir = descontos.Where(d => idsVariaveisADeduzir.Contains(d.IdVariavel)).ToList();

                        // For example, a net weight of 10000 kg with a deducted discount of 150 kg
                        // gives a base of 9850 kg. A deducted variable with no entry in the list
                        // adds nothing to the subtraction.
                        var pesoBase = pesoLiquido - descontosADeduzir.Sum(d => d.PesoDesconto);

                        calculaDesconto(pesoBase, desconto);
                    }
                }
            }
        }

        /// <summary>
        /// Results are matched back by IdVariavel, and an entity discount with no matching DTO
        /// keeps its old values.
        /// </summary>
        public void CalculaDescontos(int pesoLiquido, IEnumerable<DescontoEmRomaneio> descontos)
        {
            var itensRomaneio = new RomaneioDeEntradaFactory().CriaDescontos(descontos);

            CalculaDescontos(pesoLiquido, itensRomaneio);

            foreach (var desconto in descontos)
            {
                var itemRomaneio = itensRomaneio.FirstOrDefault(d => d.IdVariavel == desconto.IdVariavel);
                
                if (itemRomaneio != null)
                {
                    desconto.PercentagemDesconto = itemRomaneio.PercentagemDesconto;
                    desconto.PesoBase = itemRomaneio.PesoBase;
                    desconto.PesoDesconto = itemRomaneio.PesoDesconto;
                }
            }
        }

        /// <summary>
        /// Worked example: take bands at tolerance 1 (unit discount 0) and 2 (unit discount 1.5),
        /// an observed 1.6 and a base of 10000. The first band gets coefficient 1 and 0%, and the
        /// second gets 1.6 - 1 = 0.6 and 0.9%. PercentagemDesconto is therefore 0.9 and
        /// PesoDesconto is 90.
        /// </summary>
        void calculaDesconto(int pesoBase, RomaneioDeEntradaDTO.Desconto desconto)
        {
            desconto.PesoBase = pesoBase;
            desconto.PercentagemDesconto = 0;
            desconto.PesoDesconto = 0;
            decimal tolerancia = 0;
            decimal percentagemCalculada = 0;
            decimal pesoDescontado = 0;

            var descontosPorFaixaAssociado = descontosPorFaixa.Single(d => d.IdVariavel == desconto.IdVariavel);

            foreach (var faixa in descontosPorFaixaAssociado.Faixas)
            {
                // Calcula o coeficiente de desconto
                if (desconto.PercentagemObservada >= faixa.Tolerancia)
                {
                    // The observed value passes this band, so the whole band width counts.
                    faixa.Coeficiente = faixa.Tolerancia - tolerancia;
                }
                else
                {
                    // The observed value ends inside this band, so only the part above what
                    // earlier bands counted is used. After this step percentagemCalculada equals
                    // the observed value, so every later band gets a coefficient of zero.
                    faixa.Coeficiente = desconto.PercentagemObservada - percentagemCalculada;
                }

                tolerancia = faixa.Tolerancia;
                percentagemCalculada += faixa.Coeficiente;

                // The band's percentage is its coefficient times its unit discount, rounded to six
                // decimal places.
                faixa.DescontoAplicadoPercentagem = System.Math.Round(faixa.Coeficiente * faixa.DescontoUnitario, 6);

                faixa.DescontoAplicadoPeso = (faixa.DescontoAplicadoPercentagem / 100) * desconto.PesoBase;

                desconto.PercentagemDesconto += faixa.DescontoAplicadoPercentagem;

                pesoDescontado += faixa.DescontoAplicadoPeso;
            }

            // The weight is summed unrounded over all bands and rounded once. decimal.Round uses
            // banker's rounding, so 90.5 becomes 90 and 91.5 becomes 92.
            desconto.PesoDesconto += System.Convert.ToInt32(decimal.Round(pesoDescontado, 0));

            desconto.PesoBase = pesoBase;
        }

        /// <summary>
        /// Holds one band's table values together with its per-call results, which each calculation
        /// overwrites.
        /// </summary>
        class FaixaDeDesconto
        {
            public decimal Tolerancia { get; set; }

            public decimal DescontoUnitario { get; set; }

            public decimal Coeficiente { get; set; }

            public decimal DescontoAplicadoPercentagem { get; set; }

            public decimal DescontoAplicadoPeso { get; set; }
        }

        class DescontoPorFaixa
        {
            public int IdVariavel { get; set; }

            public List<FaixaDeDesconto> Faixas { get; set; }
        }

        readonly List<DescontoPorFaixa> descontosPorFaixa;
    }
}
