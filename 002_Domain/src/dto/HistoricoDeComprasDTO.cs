/*
 * Holds a list of purchase rows whose setters report changes through OnPropertyChanged from
 * DTOBase, and whose Item type is serialized by DataContractSerializer under short names. Each
 * setter returns early on an equal value, so assigning the same value again raises no
 * notification. ValorDaCompra is computed from Quantidade and PrecoUnitario and carries no
 * DataMember, so it is not serialized and both of those setters also announce it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto
{
    public class HistoricoDeComprasDTO : DTOBase
    {
        /// <summary>
        /// The contract name DC160 and the one-letter member names are what is serialized; changing
        /// them breaks exchange with data written under the old names, while renaming the C#
        /// properties does not.
        /// </summary>
        [DataContract(Name="DC160",Namespace="")]
        public class Item : DTOBase
        {
            int idOrdem;
            [DataMember(Name="A")]
            public int IdOrdem
            {
                get { return idOrdem; }
                set { if (idOrdem == value) return; idOrdem = value; OnPropertyChanged("IdOrdem"); }
            }            

            DateTime data;
            [DataMember(Name="B")]
            public DateTime Data
            {
                get { return data; }
                // DateTime.Equals compares ticks only, so a value that differs only in Kind is
                // treated as unchanged and is neither stored nor announced.
                set { if (data.Equals(value)) return; data = value; OnPropertyChanged("Data"); }
            }

            string nomeDoFornecedor;
            [DataMember(Name="C")]
            public string NomeDoFornecedor
            {
                get { return nomeDoFornecedor; }
                set
                {
                    if (nomeDoFornecedor == value) return;

                    nomeDoFornecedor = value;

                    OnPropertyChanged("NomeDoFornecedor");
                }
            }

            string descricao;
            [DataMember(Name="D")]
            public string Descricao
            {
                get { return descricao; }
                set
                {
                    if (descricao == value) return;

                    descricao = value;

                    OnPropertyChanged("Descricao");
                }
            }

            string unidade;
            [DataMember(Name="E")]
            public string Unidade
            {
                get { return unidade; }
                set
                {
                    if (unidade == value) return;

                    unidade = value;

                    OnPropertyChanged("Unidade");
                }
            }

            decimal quantidade;
            [DataMember(Name="F")]
            public decimal Quantidade
            {
                get { return quantidade; }
                set
                {
                    if (quantidade == value) return;

                    quantidade = value;

                    // ValorDaCompra has no setter of its own, so its change is raised here, before
                    // Quantidade's own notification; PrecoUnitario does the same.
                    OnPropertyChanged("ValorDaCompra");
                    OnPropertyChanged("Quantidade");
                }
            }

            decimal precoUnitario;
            [DataMember(Name="G")]
            public decimal PrecoUnitario
            {
                get { return precoUnitario; }
                set
                {
                    if (precoUnitario == value) return;

                    precoUnitario = value;

                    OnPropertyChanged("ValorDaCompra");
                    OnPropertyChanged("PrecoUnitario");
                }
            }            

            public decimal ValorDaCompra
            {
                // Decimal.Round uses banker's rounding by default: Quantidade 3 times
                // PrecoUnitario 1.255 gives 3.765, which becomes 3.76, not 3.77.
                get { return Decimal.Round(Quantidade * PrecoUnitario, 2); }
            }
        }

        List<Item> itens;
        public List<Item> Itens
        {
            get { return itens; }
            set 
            {
                // Reference comparison: assigning the same list instance raises nothing, and
                // adding to or removing from the list never raises Itens.
                if (itens == value) return;
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
    }
}
