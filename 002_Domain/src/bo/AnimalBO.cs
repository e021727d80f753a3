/*
 * Gives business objects a shared base with an identity, a row timestamp, a repository reference
 * and PropertyChanged raising, and builds an animal record on that base. AnimalBO's setters notify
 * only on real changes. Valida throws one Exception naming every missing required field, and Salva
 * hands the object to the repository's animal store. Repositorio must be set before Salva, since
 * Salva uses the field directly.
 */
using System;
using System.Text;
using Domain.entity;
using Domain.interfaces;
using RENRAVO.Infra;
using System.ComponentModel;

namespace Domain.bo
{
    public abstract class BasicBO : INotifyPropertyChanged
    {
        protected IRepositorio repositorio;
        int _id;
        byte[] _timeStamp;

        public virtual int Id
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        /// <summary>
        /// There is no equality check, so every assignment notifies, even one with the same array.
        /// </summary>
        public virtual byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public IRepositorio Repositorio
        {
            get { return repositorio; }
            set
            {
                if (repositorio == value) return;
                repositorio = value;
                OnPropertyChanged("Repositorio");
            }
        }

        /// <summary>
        /// Meant to be attached to a BasicEntity's PropertyChanged: a change to that entity's Id or
        /// TimeStamp is copied into this object, and any other property name is ignored.
        /// </summary>
        public void BasicEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Id":
                    Id = (sender as BasicEntity).Id;
                    break;
                case "TimeStamp":
                    TimeStamp = (sender as BasicEntity).TimeStamp;
                    break;   
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void notify(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler eh = PropertyChanged;
            if (eh == null) return;
            eh(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class AnimalBO : BasicBO
    {
        string _codigo;
        string _categoria;
        int _idRaca;
        string _procedencia;

        public string Codigo
        {
            get { return _codigo; }
            set
            {
                // Ordinal comparison makes a change of letter case alone count as a change.
                if (String.Equals(_codigo, value, StringComparison.Ordinal)) return;
                _codigo = value;
                OnPropertyChanged("Codigo");
            }
        }

        public string Categoria
        {
            get { return _categoria; }
            set
            {
                if (String.Equals(_categoria, value, StringComparison.Ordinal)) return;
                _categoria = value;
                OnPropertyChanged("Categoria");
            }
        }

        public int IdRaca
        {
            get { return _idRaca; }
            set
            {
                if (_idRaca == value) return;
                _idRaca = value;
                OnPropertyChanged("IdRaca");
            }
        }

        public string Procedencia
        {
            get { return _procedencia; }
            set
            {
                if (String.Equals(_procedencia, value, StringComparison.Ordinal)) return;
                _procedencia = value;
                OnPropertyChanged("Procedencia");
            }
        }

        public void Valida()
        {
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(this.Codigo))
                sb.AppendLine("Identificação do animal não informada!");
            if (string.IsNullOrEmpty(this.Categoria))
                sb.AppendLine("Categoria não informada!");
            // Zero is taken to mean no breed was chosen.
            if (this.IdRaca == 0)
                sb.AppendLine("Raça não informada!");
            if (sb.Length > 0)
                throw new Exception(sb.ToString());
        }

        /// <summary>
        /// With submitChanges false, the animal is only handed to the repository, so callers can
        /// save several animals and commit them once with SubmitChanges.
        /// </summary>
        public void Salva(bool submitChanges)
        {
            repositorio.Animais.SalvaAnimal(this);
            if(submitChanges)
                repositorio.SubmitChanges();
        }
    }
}
