/*
 * Holds an Id, a timestamp byte array, IdPerfil, IdElementoDeInterface and a State value for
 * serialization under short contract names, plus an entity reference that is not serialized. Every
 * setter except TimeStamp notifies only on a real change.
 */
using System.Runtime.Serialization;
using Domain.entity;
using Domain.type;

namespace Domain.bo
{
    /// <summary>
    /// The contract name DC006 and the member names A to E are what the serialized form uses, so
    /// renaming them breaks exchange with peers that use the current names.
    /// </summary>
    [DataContract(Name = "DC006")]
    public class PermissaoPorFuncionalidadeBO : BusinessObjectBase
    {
        private int _id;
        private byte[] _timeStamp;
        private int _idPerfil;
        private int _idElementoDeInterface;
        private State _state;
        private PermissaoPorFuncionalidade _permissaoEntity;

        [DataMember(Name = "A")]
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

        [DataMember(Name = "B")]
        public byte[] TimeStamp
        {
            get { return _timeStamp; }
            set
            {
                // There is no equality guard, so every assignment, even of the same array, raises
                // a notification.
                _timeStamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        [DataMember(Name = "C")]
        public int IdPerfil
        {
            get { return _idPerfil; }
            set
            {
                if (_idPerfil == value)
                    return;

                _idPerfil = value;
                OnPropertyChanged("IdPerfil");
            }
        }

        [DataMember(Name = "D")]
        public int IdElementoDeInterface
        {
            get { return _idElementoDeInterface; }
            set
            {
                if (_idElementoDeInterface == value)
                    return;

                _idElementoDeInterface = value;
                OnPropertyChanged("IdElementoDeInterface");
            }
        }

        [DataMember(Name = "E")]
        public State State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                    return;

                _state = value;
                OnPropertyChanged("State");
            }
        }

        /// <summary>
        /// This member is not serialized, so on a deserialized copy the reference is null until it
        /// is set again.
        /// </summary>
        [IgnoreDataMember]
        public PermissaoPorFuncionalidade PermissaoEntity
        {
            get { return _permissaoEntity; }
            set
            {
                if (_permissaoEntity == value)
                    return;

                _permissaoEntity = value;
                OnPropertyChanged("PermissaoEntity");
            }
        }
    }
}
