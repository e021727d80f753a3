/*
 * Turns domain objects of many kinds into SelectableItem entries for pick lists. Each Cria
 * overload copies a display caption and, except for the plain-string one, the source's Id. The
 * compiler picks the overload from the argument's static type, so related inputs can get different
 * captions and flags, as the two cost-centre overloads show. Some overloads mark the item as
 * Selected and the rest leave that flag at its default. Only the budget overload also keeps the
 * source object in Objeto. Every overload except the string one reads a property of its argument,
 * so a null argument throws NullReferenceException.
 */
using Domain.bo;
using Domain.dto;
using Domain.entity;
using Domain.proxy;
using Domain.vo;

namespace Domain.selectable
{
    public class SelectableItemFactory
    {
        /// <summary>
        /// Sets only the caption, so Id, Selected and Objeto keep their SelectableItem defaults; a
        /// null string simply becomes a null caption.
        /// </summary>
        public SelectableItem Cria(string sourceItem)
        {
            return new SelectableItem { Caption = sourceItem };
        }

        public SelectableItem Cria(ItemDeEstoqueBO itemDeEstoque)
        {
            return new SelectableItem { Caption = itemDeEstoque.Nome, Id = itemDeEstoque.Id};
        }

        public SelectableItem Cria(LocalDeArmazenagemBO local)
        {
            return new SelectableItem { Caption = local.Nome, Id = local.Id };
        }

        /// <summary>
        /// Company items start out selected, so a list built from them begins with every company
        /// chosen.
        /// </summary>
        public SelectableItem Cria(EmpresaBO empresa)
        {
            return new SelectableItem { Caption = empresa.Nome, Id = empresa.Id, Selected = true };
        }

        public SelectableItem Cria(AnoAgricolaBO ano)
        {
            return new SelectableItem { Caption = ano.AnoFormatado, Id = ano.Id, Selected = true};
        }

        /// <summary>
        /// Caption joins the unit name and the cost-centre name with a dash, e.g. unit "Norte" and
        /// name "Frete" give "Norte - Frete". Unlike the CentroDeCusto entity overload below, this
        /// item is not preselected.
        /// </summary>
        public SelectableItem Cria(CentroDeCustoDTO centroDeCusto)
        {
            return new SelectableItem { Caption = string.Format("{0} - {1}", centroDeCusto.NomeDaUnidade, centroDeCusto.Nome), Id = centroDeCusto.Id};
        }

        /// <summary>
        /// Numero is padded to three digits, so Numero 7, Versao 2, period "1º sem" and title
        /// "Base" give "007/2 - 1º sem - Base". The proxy itself is stored in Objeto, and this is
        /// the only overload here that fills it.
        /// </summary>
        public SelectableItem Cria(OrcamentoProxy orcamento)
        {
            return new SelectableItem
            {
                Caption = string.Format("{0}/{1} - {2} - {3}", orcamento.Numero.ToString("000"), orcamento.Versao, orcamento.DescricaoDoPeriodo, orcamento.Titulo),
                Id = orcamento.Id,
                Objeto = orcamento,
            };
        }

        public SelectableItem Cria(Usuario usuario)
        {
            return new SelectableItem { Caption = usuario.Nome, Id = usuario.Id};
        }

        public SelectableItem Cria(Municipio municipio)
        {
            return new SelectableItem { Caption = municipio.NomeESiglaDoEstado, Id = municipio.Id };
        }

        public SelectableItem Cria(UnidadeDeMedidaBO unidadeDeMedida)
        {
            return new SelectableItem { Caption = unidadeDeMedida.Abreviatura, Id = unidadeDeMedida.Id};
        }

        /// <summary>
        /// Shows the legal name with the trade name in parentheses, e.g. Nome "A" and NomeFantasia
        /// "B" give "A (B)". An empty trade name still leaves the empty parentheses.
        /// </summary>
        public SelectableItem Cria(ClienteFornecedorProxy fornecedor)
        {
            return new SelectableItem { Caption = string.Format("{0} ({1})", fornecedor.Nome, fornecedor.NomeFantasia), Id = fornecedor.Id};
        }

        public SelectableItem Cria(ClienteFornecedorBO clienteFornecedor)
        {
            return new SelectableItem { Caption = clienteFornecedor.Nome, Id = clienteFornecedor.Id };
        }

        public SelectableItem Cria(ModeloDeDocumento modelo)
        {
            return new SelectableItem { Caption = modelo.Nome, Id = modelo.Id };
        }

        public SelectableItem Cria(GrupoDeEstoqueBO grupoDeEstoque)
        {
            return new SelectableItem { Caption = grupoDeEstoque.Nome, Id = grupoDeEstoque.Id, Selected = true};
        }

        public SelectableItem Cria (ContaCorrenteBO contaCorrente)
        {
            return new SelectableItem { Caption = contaCorrente.Descricao, Id = contaCorrente.Id, Selected = true};
        }

        public SelectableItem Cria(UnidadeDeNegocioBO unidade)
        {
            return new SelectableItem { Caption = unidade.Nome, Id = unidade.Id, Selected = true };
        }

        public SelectableItem Cria(EventoDeFolhaDePagamentoDTO evento)
        {
            return new SelectableItem { Caption = string.Format("{0} - {1}", evento.Codigo, evento.Nome), Id = evento.Id, Selected = true};
        }

        public SelectableItem Cria(Cultura cultura)
        {
            return new SelectableItem { Caption = cultura.Nome, Id = cultura.Id, Selected = true};
        }

        /// <summary>
        /// Uses the entity's own Caption instead of composing one, and preselects the item.
        /// </summary>
        public SelectableItem Cria(CentroDeCusto centroDeCusto)
        {
            return new SelectableItem { Caption = centroDeCusto.Caption, Id = centroDeCusto.Id, Selected = true};
        }

        /// <summary>
        /// DataEHoraDaEmissaoDoTicket and PesoLiquido are read through .Value, so a weighing
        /// without an emission time or net weight throws InvalidOperationException. Ticket numbers
        /// are padded to three digits, e.g. prefix "B1" and ticket 45 give "B1/045". The net weight
        /// is shown with thousands grouping from the current culture, e.g. 12345 becomes "12.345"
        /// under pt-BR.
        /// </summary>
        public SelectableItem Cria(PesagemProxy pesagem)
        {
            return new SelectableItem { Caption = string.Format("{0}/{1} - {2} - {3} - {4} Kg", pesagem.PrefixoDaBalanca, pesagem.NumeroDoTicket.ToString("000"),
                pesagem.DataEHoraDaEmissaoDoTicket.Value.ToString("dd/MM/yyyy HH:mm"), pesagem.PrimeiraPlaca, pesagem.PesoLiquido.Value.ToString("#,##0")), Id = pesagem.Id, Selected = true };
        }

        /// <summary>
        /// Builds the caption piece by piece: the timestamp with seconds always comes first, then "
        /// - Placa: ", " - Lote: " and " - Amostra: " are each added only when that value is
        /// present. A record with only a lot number 12 therefore reads "&lt;date time&gt; - Lote:
        /// 12".
        /// </summary>
        public SelectableItem Cria(DeterminacaoDeUmidadeBO determinacao)
        {
            var item = new SelectableItem();

            item.Caption = determinacao.DataEHora.ToString("dd/MM/yyyy HH:mm:ss");

            if (!string.IsNullOrEmpty(determinacao.PlacaDoVeiculo))
            {
                item.Caption = item.Caption + " - Placa: " + determinacao.PlacaDoVeiculo;
            }

            if(!string.IsNullOrEmpty(determinacao.NumeroDoLote))
            {
                item.Caption = item.Caption + " - Lote: " + determinacao.NumeroDoLote;
            }

            // Comparing a null sample number with > yields false, so null, zero and negative
            // numbers all leave the caption unchanged.
            if(determinacao.NumeroDaAmostra > 0 && determinacao.NumeroDaAmostra != null)
            {
                item.Caption = item.Caption + " - Amostra: " + determinacao.NumeroDaAmostra;
            }

            item.Id = determinacao.Id;

            item.Selected = true;

            return item;
        }

        public SelectableItem Cria(CategoriaDeClienteFornecedorBO categoria)
        {
            return new SelectableItem { Caption = categoria.Nome, Id = categoria.Id, Selected = true};
        }

        /// <summary>
        /// The caption comes from the Tipo text, since this source has no name property in use
        /// here.
        /// </summary>
        public SelectableItem Cria(TipoDeDocumento tipoDeDocumento)
        {
            return new SelectableItem { Caption = tipoDeDocumento.Tipo, Id = tipoDeDocumento.Id, Selected = true };
        }

        public SelectableItem Cria(Fazenda fazenda)
        {
            return new SelectableItem { Caption = fazenda.Nome, Id = fazenda.Id };
        }

        public SelectableItem Cria(GenericoVO opcao)
        {
            return new SelectableItem { Caption = opcao.Nome, Id = opcao.Id };
        }

        public SelectableItem Cria(TabelaDeClassificacaoDeGraosDTO tabela)
        {
            return new SelectableItem { Caption = tabela.Nome, Id = tabela.Id };
        }
    }
}
