using System.Linq;
using SelleZaDataServices.services;
using Xunit;

namespace SelleZa.Tests
{
    [Collection("Host")]
    public class AgricolaTests
    {
        private readonly HostFixture host;

        public AgricolaTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void FarmsListAndOperatorsAreServed()
        {
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");
            Assert.NotNull(planejamento.ConsultaFazendasDTO(host.SessionId));

            var controle = host.Cliente<IControleAgricolaService>("ControleAgricolaService");
            Assert.NotNull(controle.ListaOperadoresDTO(host.SessionId));
        }

        [Fact]
        public void FarmOperationsFormIsServed()
        {
            var planejamento2 = host.Cliente<IPlanejamentoAgricolaService2>("PlanejamentoAgricolaService2");
            Assert.NotNull(planejamento2.LoadFormOperacoesAgricolas(host.SessionId));
            Assert.False(planejamento2.ExisteOrcamentoOperacional(host.SessionId, -1));
        }

        /// <summary>The program runs in pt-BR: a decimal setting is written and read back in the same culture.</summary>
        [Fact]
        public void PlantingAdjustmentCoefficientReadsBackAsSaved()
        {
            var planejamento = host.Cliente<IPlanejamentoAgricolaService>("PlanejamentoAgricolaService");
            var preferencia = planejamento.ConsultaPreferenciasDeLavoura(host.SessionId).Preferencia;
            preferencia.CoeficienteDeAjuste = 1.05m;
            planejamento.SalvaPreferenciasLavoura(host.SessionId, preferencia);
            Assert.Equal(1.05m, planejamento.ConsultaPreferenciasDeLavoura(host.SessionId).Preferencia.CoeficienteDeAjuste);
        }
    }
}
