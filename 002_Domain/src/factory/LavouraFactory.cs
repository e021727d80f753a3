/*
 * Packs a sequence of proxies into one DTO. The DTO takes IdAnoAgricola, Safra and IdCultura from
 * the first proxy and then holds one Lavoura copy per proxy, in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Domain.proxy;
using Domain.dto;

namespace Domain.factory
{
    public class LavouraFactory
    {
        public LavourasDoAnoSafraECulturaDTO Cria(IEnumerable<LavouraProxy> lavourasProxy) {
            var lavourasDTO = new LavourasDoAnoSafraECulturaDTO();
            // First throws InvalidOperationException on an empty sequence. The header values of
            // the other proxies are never compared, and the sequence is enumerated by each First
            // call and again by the loop.
            lavourasDTO.IdAnoAgricola = lavourasProxy.First().IdAnoAgricola;
            lavourasDTO.Safra = lavourasProxy.First().Safra;
            lavourasDTO.IdCultura = lavourasProxy.First().IdCultura;
            lavourasDTO.Lavouras = new List<LavourasDoAnoSafraECulturaDTO.Lavoura>();
            foreach (LavouraProxy lproxy in lavourasProxy) {
                LavourasDoAnoSafraECulturaDTO.Lavoura l = new LavourasDoAnoSafraECulturaDTO.Lavoura();
                lavourasDTO.Lavouras.Add(l);
                l.Area = lproxy.Area;
                l.CodigoDoTalhao = lproxy.CodigoDoTalhao;
                l.Id = lproxy.Id;
                l.IdCentroDeCusto = lproxy.IdCentroDeCusto;
                l.IdEmpresa = lproxy.IdEmpresa;
                l.IdFazenda = lproxy.IdFazenda;
                l.IdTalhao = lproxy.IdTalhao;
                l.NomeDaVariedade = lproxy.NomeDaVariedade;
                l.NomeDoTalhao = lproxy.NomeDoTalhao;
            }
            return lavourasDTO;
        }
    }
}
