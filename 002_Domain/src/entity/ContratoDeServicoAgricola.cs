/*
 * Maps a LINQ to SQL table row for an agricultural service contract between a company and a
 * supplier. It holds a contract number, start and end dates, notes, a textual status and a list of
 * service operations. Setters skip unchanged values and otherwise call OnPropertyChanged, and the
 * date setters tag the stored value as UTC. Ativo is a boolean view over the Situacao text. The
 * company and supplier names and the operations list are unmapped; callers fill the names through
 * SetTransientProperties.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Domain.entity
{
    [Table]
    public class ContratoDeServicoAgricola : BasicEntity
    {
        int id;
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
        [Column(IsVersion = true)]
        public override byte[] TimeStamp
        {
            get { return timeStamp; }
            set
            {
                timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        int idEmpresa;
        [Column]
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value)
                    return;

                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }

        int idFornecedor;
        [Column]
        public int IdFornecedor
        {
            get { return idFornecedor; }
            set
            {
                if (idFornecedor == value)
                    return;

                idFornecedor = value;
                OnPropertyChanged("IdFornecedor");
            }
        }

        string numeroContrato;
        [Column]
        public string NumeroContrato
        {
            get { return numeroContrato; }
            set
            {
                if (String.Equals(numeroContrato, value, StringComparison.Ordinal))
                    return;

                numeroContrato = value;
                OnPropertyChanged("NumeroContrato");
            }
        }

        DateTime dataInicio;
        [Column]
        public DateTime DataInicio
        {
            get { return dataInicio; }
            set
            {
                // DateTime.Equals compares ticks only, so a value equal in time but of a different
                // Kind counts as unchanged and keeps the previous Kind.
                if (DateTime.Equals(dataInicio, value))
                    return;

                // SpecifyKind relabels the value as UTC without converting it, so a local 08:00 is
                // stored as 08:00 UTC.
                dataInicio = DateTime.SpecifyKind(value,DateTimeKind.Utc);
                OnPropertyChanged("DataInicio");
            }
        }

        DateTime dataTermino;
        [Column]
        public DateTime DataTermino
        {
            get { return dataTermino; }
            set
            {
                if (DateTime.Equals(dataTermino, value))
                    return;

                // Same UTC relabelling as DataInicio; the clock time is not shifted.
                dataTermino = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("DataTermino");
            }
        }

        string observacao;
        [Column]
        public string Observacao
        {
            get { return observacao; }
            set
            {
                if (String.Equals(observacao, value, StringComparison.Ordinal))
                    return;

                observacao = value;
                OnPropertyChanged("Observacao");
            }
        }

        string situacao;
        [Column]
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (String.Equals(situacao, value, StringComparison.Ordinal))
                    return;

                situacao = value;
                // Ativo is derived from this text, so it is notified along with it.
                OnPropertyChanged("Ativo");
                OnPropertyChanged("Situacao");
            }
        }

        string nomeDaEmpresa;
        public string NomeDaEmpresa
        {
            get { return nomeDaEmpresa; }
            set
            {
                if (String.Equals(nomeDaEmpresa, value, StringComparison.Ordinal))
                    return;

                nomeDaEmpresa = value;
                OnPropertyChanged("NomeDaEmpresa");
            }
        }

        string nomeDoFornecedor;
        public string NomeDoFornecedor
        {
            get { return nomeDoFornecedor; }
            set
            {
                if (String.Equals(nomeDoFornecedor, value, StringComparison.Ordinal))
                    return;

                nomeDoFornecedor = value;
                OnPropertyChanged("NomeDoFornecedor");
            }
        }

        public bool Ativo
        {
            // Ordinal, case-sensitive match: null, "Inativo", "ativo" or any other text all read
            // as false.
            get { return Situacao == "Ativo"; }
            set
            {
                if (Ativo == value)
                    return;

                // Writing goes through Situacao, so true stores "Ativo" and false stores
                // "Inativo". A null status already reads as false, so assigning false to it
                // returns early and leaves it null.
                Situacao = value ? "Ativo" : "Inativo";
                OnPropertyChanged("Ativo");
            }
        }

        BindingList<OperacaoDeContratoDeServicoAgricola> operacoesDeServico;
        public BindingList<OperacaoDeContratoDeServicoAgricola> OperacoesDeServico
        {
            get { return operacoesDeServico; }
            set
            {
                // Reference comparison: assigning the same list instance does nothing, and edits
                // inside the list are not reported by this setter.
                if (operacoesDeServico == value)
                    return;

                operacoesDeServico = value;
                OnPropertyChanged("OperacoesDeServico");
            }
        }

        public void SetTransientProperties(ClienteFornecedorEntity fornecedor, Empresa empresa)
        {
            // A null argument sets the name to an empty string rather than keeping the old one.
            // The given entities are not checked against IdFornecedor or IdEmpresa.
            NomeDoFornecedor = fornecedor == null ? string.Empty : fornecedor.NomeFantasia;
            NomeDaEmpresa = empresa == null ? string.Empty : empresa.Nome;
        }
    }
}
