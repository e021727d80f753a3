/*
 * Holds the fields of one record, each kept in a private field behind a property. Every setter
 * except TimeStamp ignores a value equal to the current one; otherwise it stores the value and
 * passes the property name to OnPropertyChanged from BusinessObjectBase. Copia moves all fields
 * from one instance into another through those setters, so the target reports each field that
 * actually differs. Valida checks the current values and throws a single Exception that lists
 * every missing required field, so the object should be filled in before it is validated.
 */
using System;
using System.Text;

namespace Domain.bo
{
    public class LocalDePecuariaBO : BusinessObjectBase
    {
        private int m_Id;

        public int Id
        {
            get { return m_Id; }
            set
            {
                if (m_Id == value)
                    return;

                m_Id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// Unlike the other setters, TimeStamp has no equality guard, so every assignment calls
        /// OnPropertyChanged, even when the same array is assigned again. A byte[] compares by
        /// reference anyway, so two different arrays holding equal bytes would still count as a
        /// change.
        /// </summary>
        private byte[] m_TimeStamp;

        public byte[] TimeStamp
        {
            get { return m_TimeStamp; }
            set
            {
                m_TimeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        private string m_Nome;

        public string Nome
        {
            get { return m_Nome; }
            set
            {
                // String == compares content, so null and an empty string differ: changing Nome
                // from null to "" stores it and notifies.
                if (m_Nome == value)
                    return;

                m_Nome = value;
                OnPropertyChanged("Nome");
            }
        }

        private int m_IdEmpresa;

        public int IdEmpresa
        {
            get { return m_IdEmpresa; }
            set
            {
                if (m_IdEmpresa == value)
                    return;

                m_IdEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        private string m_NomeDaEmpresa;

        public string NomeDaEmpresa
        {
            get { return m_NomeDaEmpresa; }
            set
            {
                if (m_NomeDaEmpresa == value)
                    return;

                m_NomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        private int m_IdItemDeEstoque;

        public int IdItemDeEstoque
        {
            get { return m_IdItemDeEstoque; }
            set
            {
                if (m_IdItemDeEstoque == value)
                    return;

                m_IdItemDeEstoque = value;
                OnPropertyChanged("IdItemDeEstoque");
            }
        }

        private int m_IdUnidadeDeNegocio;

        public int IdUnidadeDeNegocio
        {
            get { return m_IdUnidadeDeNegocio; }
            set
            {
                if (m_IdUnidadeDeNegocio == value)
                    return;

                m_IdUnidadeDeNegocio = value;
                OnPropertyChanged("IdUnidadeDeNegocio");
            }
        }

        private int m_IdCentroDeCusto;

        public int IdCentroDeCusto
        {
            get { return m_IdCentroDeCusto; }
            set
            {
                if (m_IdCentroDeCusto == value)
                    return;

                m_IdCentroDeCusto = value;
                OnPropertyChanged("IdCentroDeCusto");
            }
        }

        private int m_IdUnidadeDeMedidaDaCapacidade;

        public int IdUnidadeDeMedidaDaCapacidade
        {
            get { return m_IdUnidadeDeMedidaDaCapacidade; }
            set
            {
                if (m_IdUnidadeDeMedidaDaCapacidade == value)
                    return;

                m_IdUnidadeDeMedidaDaCapacidade = value;
                OnPropertyChanged("IdUnidadeDeMedidaDaCapacidade");
            }
        }

        private string m_AbreviaturaDaUnidadeDeMedidaDaCapacidade;

        public string AbreviaturaDaUnidadeDeMedidaDaCapacidade
        {
            get { return m_AbreviaturaDaUnidadeDeMedidaDaCapacidade; }
            set
            {
                if (m_AbreviaturaDaUnidadeDeMedidaDaCapacidade == value)
                    return;

                m_AbreviaturaDaUnidadeDeMedidaDaCapacidade = value;
                OnPropertyChanged("AbreviaturaDaUnidadeDeMedidaDaCapacidade");
            }
        }

        private string m_NomeDoCentroDeCusto;

        public string NomeDoCentroDeCusto
        {
            get { return m_NomeDoCentroDeCusto; }
            set
            {
                if (m_NomeDoCentroDeCusto == value)
                    return;

                m_NomeDoCentroDeCusto = value;
                OnPropertyChanged("NomeDoCentroDeCusto");
            }
        }

        private Boolean m_Ativo;
        
        public Boolean Ativo
        {
            get { return m_Ativo; }
            set
            {
                if (m_Ativo == value)
                    return;

                m_Ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        /// <summary>
        /// Valida treats 0 as not informed, and 0 is also the value of a new instance.
        /// </summary>
        private Int32 m_Capacidade;

        public Int32 Capacidade
        {
            get { return m_Capacidade; }
            set
            {
                if (m_Capacidade == value)
                    return;

                m_Capacidade = value;
                OnPropertyChanged("Capacidade");
            }
        }

        /// <summary>
        /// Assigns every property of origem to destino through its setter, so destino reports only
        /// the values that differ, plus TimeStamp on every call. Both arguments must be non-null,
        /// or the first assignment throws NullReferenceException. TimeStamp copies the array
        /// reference, so both objects then share one byte array, and a change to its bytes shows in
        /// both.
        /// </summary>
        public static void Copia(LocalDePecuariaBO origem, LocalDePecuariaBO destino)
        {
            destino.AbreviaturaDaUnidadeDeMedidaDaCapacidade = origem.AbreviaturaDaUnidadeDeMedidaDaCapacidade;
            destino.Ativo = origem.Ativo;
            destino.Capacidade = origem.Capacidade;
            destino.Id = origem.Id;
            destino.IdCentroDeCusto = origem.IdCentroDeCusto;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdItemDeEstoque = origem.IdItemDeEstoque;
            destino.IdUnidadeDeMedidaDaCapacidade = origem.IdUnidadeDeMedidaDaCapacidade;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.Nome = origem.Nome;
            destino.NomeDaEmpresa = origem.NomeDaEmpresa;
            destino.NomeDoCentroDeCusto = origem.NomeDoCentroDeCusto;
            destino.TimeStamp = origem.TimeStamp;
        }

        /// <summary>
        /// Runs every check before deciding, so the message names all problems at once rather than
        /// stopping at the first. For example, Nome null and Capacidade 0 with all Ids set gives
        /// one Exception with two lines: the Nome line, then the Capacidade line. When nothing is
        /// missing the builder stays empty and the method returns normally.
        /// </summary>
        public void Valida()
        {
            StringBuilder erros = new StringBuilder();

            // IsNullOrEmpty accepts a name made only of spaces.
            if (String.IsNullOrEmpty(Nome))
                erros.AppendLine("Nome não informado!");

            // For the Ids and Capacidade, zero counts as not informed; any other value, negative
            // included, passes.
            if (IdEmpresa == 0)
                erros.AppendLine("Empresa não informada!");

            if (IdItemDeEstoque == 0)
                erros.AppendLine("Produto não informado!");

            if (IdUnidadeDeNegocio == 0)
                erros.AppendLine("Unidade de negócio não informada!");

            if (IdUnidadeDeMedidaDaCapacidade == 0)
                erros.AppendLine("Unidade de medida da capacidade não informada!");

            if (Capacidade == 0)
                erros.AppendLine("Capacidade não informada!");

            // A Length above zero means at least one check failed. Each message came through
            // AppendLine, so the text ends with a line break.
            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }
    }
}
