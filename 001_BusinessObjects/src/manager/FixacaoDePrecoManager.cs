using System;
using System.Collections.Generic;
using System.Linq;
using Domain.entity;
using BusinessObjects.dao;

namespace BusinessObjects.manager
{
    public class FixacaoDePrecoManager
    {
        public List<FixacaoDePreco> Lista(int idContrato)
        {
            return FixacaoDePrecoDAO.GetFixacoesDePrecos(idContrato);
        }

        public FixacaoDePreco Consulta(int idFixacaoDePreco)
        {
            return DAO<FixacaoDePreco>.Get(idFixacaoDePreco);
        }

        /// <summary>
        /// Throws on a duplicate fixing number or when any component total exceeds the contract's
        /// negotiated volume. Otherwise it returns the fixing as re-read from storage. Fixings are
        /// counted by an exact match on Tipo's text plus a non-null price field, so a changed label
        /// stops them being counted.
        /// </summary>
        public FixacaoDePreco Salva(FixacaoDePreco fixacaoDePreco)
        {
            // Uniqueness is checked before anything is written, so a duplicate fixing number
            // leaves storage untouched.
            if (!FixacaoDePrecoDAO.IsUnique(fixacaoDePreco))
            {
                throw new System.Exception("Este número de contrato de fixação já existe neste contrato de venda!");
            }

            // The fixing is saved before the totals are read, so the list below already includes
            // it and the limits are checked against the volumes as they stand after this save.
            DAO<FixacaoDePreco>.Save(fixacaoDePreco);

            ContratoDeVendaDeGraos contratoDeVendaDeGraos = new ContratoDeVendaDeGraosDAO().Consulta(fixacaoDePreco.IdContrato);

            // Recupera todas as fixações de preços do contrato
            List<FixacaoDePreco> fixacoesDePreco = FixacaoDePrecoDAO.GetFixacoesDePrecos(fixacaoDePreco.IdContrato);

            // Soma os volumes de todas as fixações que usaram o componente de preço CBOT
            decimal volumeCBOT = (decimal) fixacoesDePreco.Where(fixacao => fixacao.Tipo == "Componentes de preço (CBOT, prêmio, câmbio)" && fixacao.PrecoCBOT != null).Select(fixacao => fixacao.VolumeFixado).Sum();

            // Soma os volumes de todas as fixações que usaram o componente de preço Câmbio
            decimal volumeCambio = (decimal)fixacoesDePreco.Where(fixacao => fixacao.Tipo == "Componentes de preço (CBOT, prêmio, câmbio)" && fixacao.Cambio != null).Select(fixacao => fixacao.VolumeFixado).Sum();

            // Soma os volumes de todas as fixações que usaram o componente de preço Prêmio
            decimal volumePremio = (decimal)fixacoesDePreco.Where(fixacao => fixacao.Tipo == "Componentes de preço (CBOT, prêmio, câmbio)" && fixacao.Premio != null).Select(fixacao => fixacao.VolumeFixado).Sum();

            // Soma os volumes de todas as fixações que usaram o preço em R$
            decimal volumeFlat = (decimal)fixacoesDePreco.Where(fixacao => fixacao.Tipo == "Preço flat em R$/sc" && fixacao.PrecoFlat != null).Select(fixacao => fixacao.VolumeFixado).Sum();

            // Soma os volumes de todas as fixações que usaram o preço em US$
            decimal volumeFlatUS = (decimal)fixacoesDePreco.Where(fixacao => fixacao.Tipo == "Preço flat em US$/sc" && fixacao.PrecoFlatUS != null).Select(fixacao => fixacao.VolumeFixado).Sum();

            // A soma dos volumes das fixações que usam componentes de preços não podem ser maior que o volume negociado no contrato
            if (volumeFlat + volumeCambio > (decimal) contratoDeVendaDeGraos.VolumeNegociado)
            {
                throw new System.Exception("Esta fixação de preço excede o volume negociado no contrato!");
            }

            // A soma dos volumes das fixações que usam componentes de preços não podem ser maior que o volume negociado no contrato
            if (volumeFlat + volumeFlatUS + volumeCBOT > (decimal) contratoDeVendaDeGraos.VolumeNegociado)
            {
                // Example: with 1000 negotiated, flat 400, flat US 300 and CBOT 350, the total is
                // 1050, so the save is rejected.
                throw new System.Exception("Esta fixação de preço excede o volume negociado no contrato!");
            }

            // A soma dos volumes das fixações que usam componentes de preços não podem ser maior que o volume negociado no contrato
            if (volumeFlat + volumeFlatUS + volumePremio > (decimal) contratoDeVendaDeGraos.VolumeNegociado)
            {
                throw new System.Exception("Esta fixação de preço excede o volume negociado no contrato!");
            }

            // Re-reads the stored record rather than returning the argument, so the caller
            // receives the persisted values.
            return Consulta(fixacaoDePreco.Id);
        }

        public void Exclui(FixacaoDePreco fixacaoDePreco)
        {
            DAO<FixacaoDePreco>.Delete(fixacaoDePreco);
        }
    }
}
