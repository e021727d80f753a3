/*
 * Represents a stock group: a name, an active flag, the identifier of its required stock account,
 * and optional budget and cost/expense account identifiers, with three ContaContabilDTO objects
 * kept beside those identifiers. Scalar setters notify only on a change in value, and the account
 * object setters only when a different instance is assigned. Valida gathers every missing required
 * value into one message and throws once. Copy and Clone duplicate an instance field by field,
 * sharing the account objects and the timestamp array rather than duplicating them.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Domain.dto;

namespace Domain.bo
{
    public class GrupoDeEstoqueBO : BusinessObjectBase
    {
        private int _id;
        private byte[] _timeStamp;
        private string _nome;
        private bool _ativo;
        private int? _idContaOrcamento;
        private int _idContaContabil;
        private int? _idCustoDespesa;

        public int Id
        {
            get { return _id; }
            set
            {
                if(_id == value)
                    return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public string Nome
        {
            get { return _nome; }
            set
            {
                if(String.Equals(_nome,value,StringComparison.Ordinal) )
                    return;
                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                if(_ativo == value )
                    return;
                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        public int? IdContaOrcamento
        {
            get { return _idContaOrcamento; }
            set
            {
                // Lifted int? equality treats null as equal to null and different from any number,
                // including 0, so going from 0 to null notifies.
                if(_idContaOrcamento == value )
                    return;
                _idContaOrcamento = value;
                OnPropertyChanged("IdContaOrcamento");
            }
        }

        public int IdContaContabil
        {
            get { return _idContaContabil; }
            set
            {
                if(_idContaContabil == value )
                    return;
                _idContaContabil = value;
                OnPropertyChanged("IdContaContabil");
            }
        }

        public int? IdCustoDespesa
        {
            get { return _idCustoDespesa; }
            set
            {
                if(_idCustoDespesa == value )
                    return;
                _idCustoDespesa = value;
                OnPropertyChanged("IdCustoDespesa");
            }
        }

        /// <summary>
        /// Excluded from data-contract serialization, so only the identifiers travel and this
        /// object is left null in a deserialized instance.
        /// </summary>
        [IgnoreDataMember]
        public ContaContabilDTO ContaDeEstoque
        {
            get { return _contaDeEstoque; }
            set
            {
                // Reference comparison: a different instance with identical contents still counts
                // as a change and notifies.
                if(ReferenceEquals(_contaDeEstoque, value))
                    return;
                _contaDeEstoque = value;
                OnPropertyChanged("ContaDeEstoque");
            }
        }

        [IgnoreDataMember]
        public ContaContabilDTO ContaDeOrcamento
        {
            get { return _contaDeOrcamento; }
            set
            {
                if(ReferenceEquals(_contaDeOrcamento, value))
                    return;
                _contaDeOrcamento = value;
                OnPropertyChanged("ContaDeOrcamento");
            }
        }

        [IgnoreDataMember]
        public ContaContabilDTO ContaDeCustoDespesa
        {
            get { return _contaDeCustoDespesa; }
            set
            {
                if(ReferenceEquals(_contaDeCustoDespesa, value))
                    return;
                _contaDeCustoDespesa = value;
                OnPropertyChanged("ContaDeCustoDespesa");
            }
        }

        /// <summary>
        /// Checks only Nome and IdContaContabil; the ContaDeEstoque object is not examined, so an
        /// identifier of 0 fails even when that object is set.
        /// </summary>
        public void Valida()
        {
            var sb = new StringBuilder();
            // IsNullOrEmpty does not trim, so a Nome of " " passes this check.
            if (String.IsNullOrEmpty(Nome))
                sb.AppendLine("Nome não informado!");
            if (this.IdContaContabil == 0)
                sb.AppendLine("Conta de estoque não informada!");

            // Problems are reported together: with Nome null and IdContaContabil 0, the exception
            // message holds two lines, one per missing value.
            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        public static void Copy(GrupoDeEstoqueBO origem, GrupoDeEstoqueBO destino)
        {
            destino.Ativo = origem.Ativo;
            destino.Id = origem.Id;
            destino.IdContaContabil = origem.IdContaContabil;
            destino.IdContaOrcamento = origem.IdContaOrcamento;
            destino.IdCustoDespesa = origem.IdCustoDespesa;
            destino.Nome = origem.Nome;
            destino.TimeStamp = origem.TimeStamp;
            // Account objects are copied by reference, so both instances point at the same
            // ContaContabilDTO objects afterwards.
            destino.ContaDeEstoque = origem.ContaDeEstoque;
            destino.ContaDeOrcamento = origem.ContaDeOrcamento;
            destino.ContaDeCustoDespesa = origem.ContaDeCustoDespesa;
        }

        /// <summary>
        /// Fills a fresh instance through Copy, so the clone is shallow and shares the account
        /// objects and TimeStamp array; its own change notifications fire while it is filled.
        /// </summary>
        public GrupoDeEstoqueBO Clone()
        {
            var clone = new GrupoDeEstoqueBO();
            Copy(this,clone);
            return clone;
        }

        private ContaContabilDTO _contaDeEstoque;
        private ContaContabilDTO _contaDeOrcamento;
        private ContaContabilDTO _contaDeCustoDespesa;
    }
}
