/*
 * Maps one plot's variable-cost line for a version and an accounting account to a LINQ to SQL
 * table named after the class. The line can point to a stock item, a service, both or neither,
 * since both ids are nullable and the class enforces no choice between them. The usage
 * coefficient, number of applications, purchase price, cost per area unit and total are
 * independent stored columns, and none is computed here. Setters other than TimeStamp skip
 * unchanged values before calling OnPropertyChanged with the property's name.
 */
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class CustoVariavelDeLavoura : BasicEntity
    {
        int id;
        /// <summary>
        /// The database generates the key on insert, and LINQ to SQL copies it back here once the
        /// insert is submitted.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public override int Id 
        { 
            get { return id; } 
            set
            {
                if (id == value)
                    return;

                id = value;
                
                OnPropertyChanged("Id");
            }
        }

        byte[] timeStamp;
        /// <summary>
        /// Row-version column checked by LINQ to SQL on update and delete. The setter has no
        /// equality guard, so every assignment notifies.
        /// </summary>
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get 
            { 
                return timeStamp; 
            }

            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idVersao;
        [Column()]
        public int IdVersao
        {
            get { return idVersao; }
            set
            {
                if (idVersao == value)
                    return;

                idVersao = value;

                OnPropertyChanged("IdVersao");
            }
        }

        int idLavoura;
        [Column()]
        public int IdLavoura
        {
            get { return idLavoura; }
            set
            {
                if (idLavoura == value)
                    return;

                idLavoura = value;

                OnPropertyChanged("IdLavoura");
            }
        }

        int idContaContabil;
        [Column()]
        public int IdContaContabil
        {
            get { return idContaContabil; }
            set
            {
                if (idContaContabil == value)
                    return;

                idContaContabil = value;

                OnPropertyChanged("IdContaContabil");
            }
        }

        int? idItemDeEstoque;
        /// <summary>
        /// Nullable, so a cost line may have no stock item. A null-to-null assignment returns early
        /// at the guard.
        /// </summary>
        [Column()]
        public int? IdItemDeEstoque
        {
            get { return idItemDeEstoque; }
            set
            {
                if (idItemDeEstoque == value)
                    return;

                idItemDeEstoque = value;

                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        int? idServico;
        /// <summary>
        /// Nullable like IdItemDeEstoque. Nothing here prevents both ids from being set, or both
        /// from being null.
        /// </summary>
        [Column()]
        public int? IdServico
        {
            get { return idServico; }
            set
            {
                if (idServico == value)
                    return;

                idServico = value;

                OnPropertyChanged("IdServico");
            }
        }

        decimal coeficienteDeUso;
        [Column()]
        public decimal CoeficienteDeUso
        {
            get { return coeficienteDeUso; }
            set
            {
                if (coeficienteDeUso == value)
                    return;

                coeficienteDeUso = value;

                OnPropertyChanged("CoeficienteDeUso");
            }
        }

        int numeroDeAplicacoes;
        /// <summary>
        /// An int column, so whole numbers only. Zero or negative counts are not rejected here.
        /// </summary>
        [Column()]
        public int NumeroDeAplicacoes
        {
            get { return numeroDeAplicacoes; }
            set
            {
                if (numeroDeAplicacoes == value)
                    return;

                numeroDeAplicacoes = value;

                OnPropertyChanged("NumeroDeAplicacoes");
            }
        }

        decimal precoDeCompra;
        [Column()]
        public decimal PrecoDeCompra
        {
            get { return precoDeCompra; }
            set
            {
                if (precoDeCompra == value)
                    return;

                precoDeCompra = value;

                OnPropertyChanged("PrecoDeCompra");
            }
        }

        decimal custoPorUnidadeDeArea;
        /// <summary>
        /// Stored as given. The class does not derive it from CoeficienteDeUso, NumeroDeAplicacoes
        /// or PrecoDeCompra.
        /// </summary>
        [Column()]
        public decimal CustoPorUnidadeDeArea
        {
            get { return custoPorUnidadeDeArea; }
            set
            {
                if (custoPorUnidadeDeArea == value)
                    return;

                custoPorUnidadeDeArea = value;

                OnPropertyChanged("CustoPorUnidadeDeArea");
            }
        }

        decimal custoVariavelTotal;
        /// <summary>
        /// Stored independently. Changing any input above leaves this total unchanged until other
        /// code reassigns it.
        /// </summary>
        [Column()]
        public decimal CustoVariavelTotal
        {
            get { return custoVariavelTotal; }
            set
            {
                if (custoVariavelTotal == value)
                    return;

                custoVariavelTotal = value;

                OnPropertyChanged("CustoVariavelTotal");
            }
        }
    }
}
