/*
 * Holds a named record tied to IdFazenda, with an active flag and a copy of the linked record's
 * name, and checks its own required fields. Valida gathers every broken rule and throws them
 * together as one exception.
 */
using System;
using System.Text;

namespace Domain.bo
{
    public class PluviometroBO : BusinessObjectBase
    {
        private int _id;
        private byte[] _timeStamp;
        private string _nome;
        private int _idFazenda;
        private bool _ativo;
        private string _nomeDaFazenda;

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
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
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and raises a notification.
                if (string.Equals(_nome, value, StringComparison.Ordinal))
                    return;

                _nome = value;
                OnPropertyChanged("Nome");
            }
        }

        public int IdFazenda
        {
            get { return _idFazenda; }
            set
            {
                if (_idFazenda == value)
                    return;

                _idFazenda = value;
                OnPropertyChanged("IdFazenda");
            }
        }

        public bool Ativo
        {
            get { return _ativo; }
            set
            {
                if (_ativo == value)
                    return;

                _ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        /// <summary>
        /// Valida does not check this value.
        /// </summary>
        public string NomeDaFazenda
        {
            get { return _nomeDaFazenda; }
            set
            {
                if (string.Equals(_nomeDaFazenda, value, StringComparison.Ordinal))
                    return;

                _nomeDaFazenda = value;
                OnPropertyChanged("NomeDaFazenda");
            }
        }

        public void Valida()
        {
            StringBuilder erros = new StringBuilder();

            if (string.IsNullOrEmpty(Nome))
                erros.AppendLine("Nome não informado!");

            // The length is checked only when a name exists, so a missing name yields one message,
            // not two; 60 characters pass and 61 fail.
            if (!string.IsNullOrEmpty(Nome) && Nome.Length > 60)
                erros.AppendLine("Comprimento do nome superior a 60 caracteres!");

            // 0 is the default of the int field, so it is read as no link chosen.
            if (IdFazenda == 0)
                erros.AppendLine("Fazenda não informada!");

            // All messages go out in a single plain Exception, one per line.
            if (erros.Length > 0) throw new Exception(erros.ToString());
        }
    }
}
