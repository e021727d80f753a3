/*
 * Holds a change-notifying contract record that links two Empresa objects, two ContaContabil
 * objects and an optional ContaCorrente, alongside a container for a list of such records. Each
 * contract keeps both the Id fields and the referenced objects. Copia and Clona give a copy whose
 * nested objects are new instances made through their own Clona methods. The container's Normalize
 * moves the referenced objects out of every contract into three Id-keyed dictionaries and clears
 * the contract references. Denormalize puts them back by looking up each contract's Id fields, so
 * Normalize (or filled dictionaries) must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RENRAVO.Infra;

namespace Domain.dto
{
    /// <summary>
    /// Every setter calls OnPropertyChanged with its own property name, and all of them except
    /// TimeStamp return early when the value is unchanged.
    /// </summary>
    public class ContratoDeMutuoDTO : DTOBase
    {
        int id;
        DateTime data;
        byte[] timestamp;
        bool ativo;
        int idCedente;
        int idFavorecido;
        int idContaContabilCedente;
        int idContaContabilFavorecido;
        bool permitePagamentos;
        /// <summary>
        /// Null means the contract has no ContaCorrente; Copia and Denormalize both carry that null
        /// through instead of cloning or looking it up.
        /// </summary>
        int? idContaCorrentePagamentos;
        /// <summary>
        /// These references mirror the Id fields above, but nothing here keeps them in step; the
        /// container's Normalize sets them to null and Denormalize refills them from its
        /// dictionaries using the Id fields.
        /// </summary>
        Empresa cedente;
        Empresa favorecido;
        ContaContabil contaContabilDoCedente;
        ContaContabil contaContabilDoFavorecido;
        ContaCorrente contaCorrentePagamentos;

        public int Id
        {
            get { return id; }
            // Returning early when the value is unchanged means OnPropertyChanged runs only on a
            // real change; the other value-type setters follow the same pattern.
            set 
            {
                if (id == value) { return; }
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public byte[] TimeStamp
        {
            get { return timestamp; }
            // Unlike the other setters, there is no equality check, so assigning even the same
            // array raises the notification again; the array is stored by reference, not copied.
            set
            {
                timestamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }

        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value) { return; }
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                // DateTime.Equals compares ticks only and ignores Kind, so a value with the same
                // ticks but a different Kind is skipped and the stored Kind stays as it was.
                if (DateTime.Equals(data, value)) { return; }
                // SpecifyKind relabels without converting: 10:00 with Kind Local is stored as
                // 10:00 with Kind Utc, not shifted by the offset.
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        public int IdCedente
        {
            get { return idCedente; }
            set
            {
                if (idCedente == value) { return; }
                idCedente = value;
                OnPropertyChanged("IdCedente");
            }
        }

        public int IdFavorecido
        {
            get { return idFavorecido; }
            set
            {
                if (idFavorecido == value) { return; }
                idFavorecido = value;
                OnPropertyChanged("IdFavorecido");
            }
        }

        public int IdContaContabilCedente
        {
            get { return idContaContabilCedente; }
            set
            {
                if (idContaContabilCedente == value) { return; }
                idContaContabilCedente = value;
                OnPropertyChanged("IdContaContabilCedente");
            }
        }

        public int IdContaContabilFavorecido
        {
            get { return idContaContabilFavorecido; }
            set
            {
                if (idContaContabilFavorecido == value) { return; }
                idContaContabilFavorecido = value;
                OnPropertyChanged("IdContaContabilFavorecido");
            }
        }

        public bool PermitePagamentos
        {
            get { return permitePagamentos; }
            set
            {
                if (permitePagamentos == value) { return; }
                permitePagamentos = value;
                OnPropertyChanged("PermitePagamentos");
            }
        }

        public int? IdContaCorrentePagamentos
        {
            get { return idContaCorrentePagamentos; }
            set
            {
                // Comparing two nullable ints treats null equal to null, so setting null twice
                // raises no notification.
                if (idContaCorrentePagamentos == value) { return; }
                idContaCorrentePagamentos = value;
                OnPropertyChanged("IdContaCorrentePagamentos");
            }
        }

        public Empresa Cedente
        {
            get { return cedente; }
            set
            {
                // Empresa does not overload ==, so this is a reference comparison that ignores the
                // Id-based Equals; assigning a different instance with the same Id still raises
                // the notification. The same holds for the other nested-object setters.
                if (cedente == value) { return; }
                cedente = value;
                OnPropertyChanged("Cedente");
            }
        }

        public Empresa Favorecido
        {
            get { return favorecido; }
            set
            {
                if (favorecido == value) { return; }
                favorecido = value;
                OnPropertyChanged("Favorecido");
            }
        }

        public ContaContabil ContaContabilDoCedente
        {
            get { return contaContabilDoCedente; }
            set
            {
                if (contaContabilDoCedente == value) { return; }
                contaContabilDoCedente = value;
                OnPropertyChanged("ContaContabilDoCedente");
            }
        }

        public ContaContabil ContaContabilDoFavorecido
        {
            get { return contaContabilDoFavorecido; }
            set
            {
                if (contaContabilDoFavorecido == value) { return; }
                contaContabilDoFavorecido = value;
                OnPropertyChanged("ContaContabilDoFavorecido");
            }
        }

        public ContaCorrente ContaCorrentePagamentos
        {
            get { return contaCorrentePagamentos; }
            set
            {
                if (contaCorrentePagamentos == value) { return; }
                contaCorrentePagamentos = value;
                OnPropertyChanged("ContaCorrentePagamentos");
            }
        }
        /// <summary>
        /// Every assignment goes through destino's setters, so destino raises a notification for
        /// each property that differs. Cedente, Favorecido and both ContaContabil references must
        /// be non-null on origem because Clona is called on them directly. TimeStamp is shared by
        /// reference, not copied.
        /// </summary>
        public static void Copia(ContratoDeMutuoDTO origem, ContratoDeMutuoDTO destino)
        {
            destino.Ativo = origem.Ativo;
            destino.Cedente = origem.Cedente.Clona();
            destino.ContaContabilDoCedente = origem.ContaContabilDoCedente.Clona();
            destino.ContaContabilDoFavorecido = origem.ContaContabilDoFavorecido.Clona();
            destino.ContaCorrentePagamentos = origem.ContaCorrentePagamentos == null ? null : origem.ContaCorrentePagamentos.Clona();
            destino.Data = origem.Data;
            destino.Favorecido = origem.Favorecido.Clona();
            destino.Id = origem.Id;
            destino.IdCedente = origem.IdCedente;
            destino.IdContaContabilCedente = origem.IdContaContabilCedente;
            destino.IdContaContabilFavorecido = origem.IdContaContabilFavorecido;
            destino.IdContaCorrentePagamentos = origem.IdContaCorrentePagamentos;
            destino.IdFavorecido = origem.IdFavorecido;
            destino.PermitePagamentos = origem.PermitePagamentos;
            destino.TimeStamp = origem.TimeStamp;
        }

        /// <summary>
        /// Builds a fresh instance and fills it through Copia, so the clone gets its own nested
        /// objects but shares the TimeStamp array.
        /// </summary>
        public ContratoDeMutuoDTO Clona()
        {
            ContratoDeMutuoDTO c = new ContratoDeMutuoDTO();
            Copia(this, c);
            return c;
        }

        public class Empresa
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            /// <summary>
            /// Equality and hashing use only Id, so two instances with the same Id but different
            /// Nome count as equal; Union and Distinct in the container's Normalize rely on this.
            /// </summary>
            public override bool Equals(object obj)
            {
                return ((Empresa)obj).Id == Id;
            }
            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
            /// <summary>
            /// Copies field by field onto an existing instance; the Empresa, ContaContabil and
            /// ContaCorrente types each expose this Copia and Clona pair.
            /// </summary>
            public static void Copia(Empresa origem, Empresa destino)
            {
                destino.Id = origem.Id;
                destino.Nome = origem.Nome;
            }

            public Empresa Clona()
            {
                Empresa c = new Empresa();
                Copia(this, c);
                return c;
            }
        }

        public class ContaContabil
        {
            public int Id { get; set; }
            public int CodigoReduzido { get; set; }
            public string Classificacao { get; set; }
            public string Nome { get; set; }
            public override bool Equals(object obj)
            {
                return ((ContaContabil)obj).Id == Id;
            }
            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
            public static void Copia(ContaContabil origem, ContaContabil destino)
            {
                destino.Classificacao = origem.Classificacao;
                destino.CodigoReduzido = origem.CodigoReduzido;
                destino.Id = origem.Id;
                destino.Nome = origem.Nome;

            }
            public ContaContabil Clona()
            {
                ContaContabil c = new ContaContabil();
                Copia(this, c);
                return c;
            }
        }

        public class ContaCorrente
        {
            public int Id { get; set; }
            public string Nome { get; set; }
            public override bool Equals(object obj)
            {
                return ((ContaCorrente)obj).Id == Id;
            }
            public override int GetHashCode()
            {
                return Id.GetHashCode();
            }
            public static void Copia(ContaCorrente origem, ContaCorrente destino)
            {
                destino.Id = origem.Id;
                destino.Nome = origem.Nome;

            }
            public ContaCorrente Clona()
            {
                ContaCorrente c = new ContaCorrente();
                Copia(this, c);
                return c;
            }
        }
    }

    /// <summary>
    /// Carries a list of contracts plus the shared objects they refer to, keyed by Id, so each
    /// Empresa, ContaContabil or ContaCorrente appears once however many contracts use it.
    /// </summary>
    public class ContratosDeMutuoContainerDTO : DTOBase
    {
        List<ContratoDeMutuoDTO> contratos;
        Dictionary<int, ContratoDeMutuoDTO.Empresa> empresas;
        Dictionary<int, ContratoDeMutuoDTO.ContaContabil> contasContabeis;
        Dictionary<int, ContratoDeMutuoDTO.ContaCorrente> contasCorrentes;

        public List<ContratoDeMutuoDTO> Contratos
        {
            get { return contratos; }
            set 
            {
                // Replacing a list or dictionary raises a notification only when the reference
                // changes; changes inside the collection raise nothing here.
                if (contratos == value) {return;}
                contratos = value;
                OnPropertyChanged("Contratos");
            }
        }

        public Dictionary<int, ContratoDeMutuoDTO.Empresa> Empresas
        {
            get { return empresas; }
            set
            {
                if (empresas == value) { return; }
                empresas = value;
                OnPropertyChanged("Empresas");
            }
        }

        public Dictionary<int, ContratoDeMutuoDTO.ContaContabil> ContasContabeis
        {
            get { return contasContabeis; }
            set
            {
                if (contasContabeis == value) { return; }
                contasContabeis = value;
                OnPropertyChanged("ContasContabeis");
            }
        }

        public Dictionary<int, ContratoDeMutuoDTO.ContaCorrente> ContasCorrentes
        {
            get { return contasCorrentes; }
            set 
            {
                if (contasCorrentes == value) { return; }
                contasCorrentes = value;
                OnPropertyChanged("ContasCorrentes");
            }
        }

        /// <summary>
        /// Contratos must be non-null and each contract's Cedente, Favorecido and both
        /// ContaContabil references must be set, since their Id is read to key the dictionaries. On
        /// duplicate Ids the first instance met is kept.
        /// </summary>
        public void Normalize()
        {
            var empresasCedentes = Contratos.Select(c => c.Cedente);
            var empresasFavorecidas = Contratos.Select(c => c.Favorecido);
            // Union merges the two company sequences using the Id-based Equals. For example,
            // contract A with Cedente 1 and Favorecido 2 and contract B with Cedente 2 and
            // Favorecido 3 produce Empresas keyed 1, 2 and 3.
            Empresas = empresasCedentes.Union(empresasFavorecidas).Distinct().ToDictionary(e => e.Id);

            var cedentesContaContabil = Contratos.Select(c => c.ContaContabilDoCedente);
            var favorecidosContaContabil = Contratos.Select(c => c.ContaContabilDoFavorecido);
            ContasContabeis = cedentesContaContabil.Union(favorecidosContaContabil).Distinct().ToDictionary(c => c.Id);

            // Contracts without a ContaCorrente are filtered out first, so the dictionary holds
            // only the accounts actually referenced.
            ContasCorrentes = Contratos.Where(i=> i.ContaCorrentePagamentos != null).Select(i=> i.ContaCorrentePagamentos).Distinct().ToDictionary(c => c.Id);

            // Clearing the references leaves only the Id fields in each contract, so the shared
            // objects are held once in the dictionaries. Denormalize relies on those Ids.
            foreach (var c in Contratos)
            {
                c.Cedente = null;
                c.Favorecido = null;
                c.ContaContabilDoCedente = null;
                c.ContaContabilDoFavorecido = null;
                c.ContaCorrentePagamentos = null;
            }
        }
        /// <summary>
        /// Each lookup throws KeyNotFoundException if a contract's Id is missing from its
        /// dictionary. Contracts that share an Id receive the same dictionary instance, not
        /// separate clones.
        /// </summary>
        public void Denormalize()
        {
            foreach (var c in Contratos)
            {
                c.Cedente = Empresas[c.IdCedente];
                c.Favorecido = Empresas[c.IdFavorecido];
                c.ContaContabilDoCedente = ContasContabeis[c.IdContaContabilCedente];
                c.ContaContabilDoFavorecido = ContasContabeis[c.IdContaContabilFavorecido];
                // A null IdContaCorrentePagamentos gives a null reference with no lookup, matching
                // the contracts Normalize left out of ContasCorrentes.
                c.ContaCorrentePagamentos = !c.IdContaCorrentePagamentos.HasValue ? null : ContasCorrentes[c.IdContaCorrentePagamentos.Value];
            }
        }
    }
}
