/*
 * Holds seventeen values as properties that raise PropertyChanged only when a setter receives a
 * different value. Every setter compares the new value with its field and returns early when they
 * are equal. Otherwise it stores the value and calls OnPropertyChanged with the property name, and
 * the DateTime setter also labels its value as UTC. The event's add and remove accessors replace
 * the shared handler field with a compare-and-swap loop, and OnPropertyChanged raises the handlers
 * read from that field. Three name properties are left out of data contract serialization.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading;

/*****************************************************************************
 *****************************************************************************
 ** GERADO AUTOMATICAMENTE PELA FERRAMENTA 'EDITOR DE PROXIES'. NÃO EDITAR. **
 *****************************************************************************
 *****************************************************************************/

namespace Domain.proxy
{
    public class AbastecimentoDeCombustivelProxy : INotifyPropertyChanged
    {
        #region Campos.

        private int id;

        private DateTime dataReferencia;

        private int idAnoAgricola;

        private int idLocalDeArmazenagem;

        private int idItemDeEstoque;

        private string codigoDeFrotaDoItemDeImobilizado;

        private string nomeDoItemDeImobilizado;

        private int horimetroOdometro;

        private string nomeDaOperacao;

        private string nomeDoOperador;

        private string nomeDaFazenda;

        private decimal quantidade;

        private decimal custoMedio;

        private decimal valorTotal;

        private string nomeDoLocalDeArmazenagem;

        private string captionDoAnoAgricola;

        private string nomeDoItemDeEstoque;

        /// <summary>
        /// The single delegate behind the PropertyChanged event. It is null while no handler is
        /// attached, and it is only ever replaced as a whole by the add and remove accessors.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Propriedades.

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                if (id == value)
                {
                    return;
                }

                id = value;
                OnPropertyChanged("Id");
            }
        }
public DateTime DataReferencia
        {
            get
            {
                return dataReferencia;
            }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind. A value with the same
                // clock time but a different Kind therefore counts as unchanged, and the stored
                // Kind stays as it was.
                if (DateTime.Equals(dataReferencia, value))
                {
                    return;
                }

                // SpecifyKind relabels without converting. A Local value of 10:00 is stored as
                // 10:00 UTC, not shifted by the time zone offset.
                dataReferencia = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataReferencia");
            }
        }
public int IdAnoAgricola
        {
            get
            {
                return idAnoAgricola;
            }
            set
            {
                if (idAnoAgricola == value)
                {
                    return;
                }

                idAnoAgricola = value;
                OnPropertyChanged("IdAnoAgricola");
            }
        }
public int IdLocalDeArmazenagem
        {
            get
            {
                return idLocalDeArmazenagem;
            }
            set
            {
                if (idLocalDeArmazenagem == value)
                {
                    return;
                }

                idLocalDeArmazenagem = value;
                OnPropertyChanged("IdLocalDeArmazenagem");
            }
        }
public int IdItemDeEstoque
        {
            get
            {
                return idItemDeEstoque;
            }
            set
            {
                if (idItemDeEstoque == value)
                {
                    return;
                }

                idItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }
public String CodigoDeFrotaDoItemDeImobilizado
        {
            get
            {
                return codigoDeFrotaDoItemDeImobilizado;
            }
            set
            {
                // Ordinal comparison is case-sensitive and ignores culture, so changing "abc" to
                // "ABC" raises the event. Null equals null, while null against an empty string
                // counts as a change.
                if (String.Equals(codigoDeFrotaDoItemDeImobilizado, value, StringComparison.Ordinal))
                {
                    return;
                }

                codigoDeFrotaDoItemDeImobilizado = value;
                OnPropertyChanged("CodigoDeFrotaDoItemDeImobilizado");
            }
        }
public String NomeDoItemDeImobilizado
        {
            get
            {
                return nomeDoItemDeImobilizado;
            }
            set
            {
                if (String.Equals(nomeDoItemDeImobilizado, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDoItemDeImobilizado = value;
                OnPropertyChanged("NomeDoItemDeImobilizado");
            }
        }
public int HorimetroOdometro
        {
            get
            {
                return horimetroOdometro;
            }
            set
            {
                if (horimetroOdometro == value)
                {
                    return;
                }

                horimetroOdometro = value;
                OnPropertyChanged("HorimetroOdometro");
            }
        }
public String NomeDaOperacao
        {
            get
            {
                return nomeDaOperacao;
            }
            set
            {
                if (String.Equals(nomeDaOperacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDaOperacao = value;
                OnPropertyChanged("NomeDaOperacao");
            }
        }
public String NomeDoOperador
        {
            get
            {
                return nomeDoOperador;
            }
            set
            {
                if (String.Equals(nomeDoOperador, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDoOperador = value;
                OnPropertyChanged("NomeDoOperador");
            }
        }
public String NomeDaFazenda
        {
            get
            {
                return nomeDaFazenda;
            }
            set
            {
                if (String.Equals(nomeDaFazenda, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }
public decimal Quantidade
        {
            get
            {
                return quantidade;
            }
            set
            {
                // Decimal.Equals compares numeric value, not scale. Setting 1.00 when 1.0 is
                // stored returns early, and the field keeps 1.0.
                if (Decimal.Equals(quantidade, value))
                {
                    return;
                }

                quantidade = value;
                OnPropertyChanged("Quantidade");
            }
        }
public decimal CustoMedio
        {
            get
            {
                return custoMedio;
            }
            set
            {
                if (Decimal.Equals(custoMedio, value))
                {
                    return;
                }

                custoMedio = value;
                OnPropertyChanged("CustoMedio");
            }
        }
/// <summary>
/// ValorTotal is set on its own. Nothing here computes it from Quantidade and CustoMedio, or
/// updates it when either of them changes.
/// </summary>
public decimal ValorTotal
        {
            get
            {
                return valorTotal;
            }
            set
            {
                if (Decimal.Equals(valorTotal, value))
                {
                    return;
                }

                valorTotal = value;
                OnPropertyChanged("ValorTotal");
            }
        }
/// <summary>
/// IgnoreDataMember keeps this property out of data contract serialization, so a copy produced by
/// such a serializer holds null here. The same holds for the two properties below.
/// </summary>
[IgnoreDataMember]
        public String NomeDoLocalDeArmazenagem
        {
            get
            {
                return nomeDoLocalDeArmazenagem;
            }
            set
            {
                if (String.Equals(nomeDoLocalDeArmazenagem, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDoLocalDeArmazenagem = value;
                OnPropertyChanged("NomeDoLocalDeArmazenagem");
            }
        }
[IgnoreDataMember]
        public String CaptionDoAnoAgricola
        {
            get
            {
                return captionDoAnoAgricola;
            }
            set
            {
                if (String.Equals(captionDoAnoAgricola, value, StringComparison.Ordinal))
                {
                    return;
                }

                captionDoAnoAgricola = value;
                OnPropertyChanged("CaptionDoAnoAgricola");
            }
        }
[IgnoreDataMember]
        public String NomeDoItemDeEstoque
        {
            get
            {
                return nomeDoItemDeEstoque;
            }
            set
            {
                if (String.Equals(nomeDoItemDeEstoque, value, StringComparison.Ordinal))
                {
                    return;
                }

                nomeDoItemDeEstoque = value;
                OnPropertyChanged("NomeDoItemDeEstoque");
            }
        }

        #endregion

        #region PropertyChanged.

        /// <summary>
        /// Generated when a property has changed its value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free add: read the field, build a new combined delegate, and swap it in only if
            // the field still holds the value read. If another thread changed the field meanwhile,
            // CompareExchange returns that newer delegate and the loop retries from it, so no
            // concurrent subscription is lost.
            add
            {
                PropertyChangedEventHandler comparand;
                var original = propertyChanged;

                do
                {
                    comparand = original;

                    var updated = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    original = Interlocked.CompareExchange(ref propertyChanged, updated, comparand);
                }
                while (original != comparand);
            }

            remove
            {
                PropertyChangedEventHandler comparand;
                var original = propertyChanged;

                do
                {
                    comparand = original;

                    // Remove uses the same retry loop. Delegate.Remove takes out the last matching
                    // occurrence of the handler and leaves null when none remain. Removing a
                    // handler that was never added leaves the field unchanged, and the loop ends
                    // on its first pass.
                    var updated = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    original = Interlocked.CompareExchange(ref propertyChanged, updated, comparand);
                }
                while (original != comparand);
            }
        }

        /// <summary>
        /// Called when a property has changed its value.
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed its value</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The field is copied to a local before the null check. A handler removed by another
            // thread between the check and the call then cannot lead to a null invocation, and
            // handlers already in the copy still run.
            var handlers = propertyChanged;

            if (handlers != null)
            {
                // Handlers run synchronously on the thread that called the setter, after the field
                // already holds the new value.
                handlers(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
