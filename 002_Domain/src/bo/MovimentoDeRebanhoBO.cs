/*
 * Records one herd movement, its place, type, price and documents, plus a list of items that each
 * tie one animal to an age, weight and value. Valida gathers every problem from the movement, its
 * items and its new animals into a single exception, dropping repeated messages. Salva first saves
 * and submits new animals, copies their Ids into the items, then saves and submits the movement
 * and after that its items, so each stage runs against data already submitted. The animal id list
 * and the new-animal list are recomputed from Itens on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Domain.vo;


namespace Domain.bo
{
    public class MovimentoDeRebanhoBO : BasicBO
    {
        private DateTime data;
        private int idLocal;
        private int idTipoDeMovimento;
        private string numeroDocumento;
        private decimal precoUnitario;
        private string unidadeDoPreco;
        private string numeroDaGta;
        private int? idEmpresaGta;
        private int? idNotaDeFornecedor;
        private int? idNotaDeSaida;
        /// <summary>
        /// One entry per animal moved; several entries may name the same animal.
        /// </summary>
        private List<Item> itens;

        /// <summary>
        /// Only the getter is overridden, and it returns the BasicBO value unchanged.
        /// </summary>
        public override int Id
        {
            get { return base.Id; }
        }

        public DateTime Data
        {
            get { return data; }
            set
            {
                // The check runs on the incoming value, and DateTime.Equals ignores Kind, so a
                // value that differs only in Kind is not stored.
                if (DateTime.Equals(data, value))
                    return;
                // The clock time is kept and only stamped as Utc, with no conversion: a local
                // 10:00 is stored as 10:00 Utc.
                data = DateTime.SpecifyKind(value, DateTimeKind.Utc);
                OnPropertyChanged("Data");
            }
        }

        public int IdLocal
        {
            get { return idLocal; }
            set
            {
                if (idLocal == value)
                    return;
                idLocal = value;
                OnPropertyChanged("IdLocal");
            }
        }

        public int IdTipoDeMovimento
        {
            get { return idTipoDeMovimento; }
            set
            {
                if (idTipoDeMovimento == value)
                    return;
                idTipoDeMovimento = value;
                // TipoDeMovimento is derived from this id, so it is announced too.
                OnPropertyChanged("TipoDeMovimento");
                OnPropertyChanged("IdTipoDeMovimento");
            }
        }

        public string NumeroDocumento
        {
            get { return numeroDocumento; }
            set
            {
                if (string.Equals(numeroDocumento, value, StringComparison.Ordinal))
                    return;
                numeroDocumento = value;
                OnPropertyChanged("NumeroDocumento");
            }
        }

        public decimal PrecoUnitario
        {
            get { return precoUnitario; }
            set
            {
                if (decimal.Equals(precoUnitario, value))
                    return;
                precoUnitario = value;
                OnPropertyChanged("PrecoUnitario");
            }
        }

        public string UnidadeDoPreco
        {
            get { return unidadeDoPreco; }
            set
            {
                if (string.Equals(unidadeDoPreco, value, StringComparison.Ordinal))
                    return;
                unidadeDoPreco = value;
                OnPropertyChanged("UnidadeDoPreco");
            }
        }

        public string NumeroDaGTA
        {
            get { return numeroDaGta; }
            set
            {
                if (string.Equals(numeroDaGta, value, StringComparison.Ordinal))
                    return;
                numeroDaGta = value;
                OnPropertyChanged("NumeroDaGTA");
            }
        }

        public int? IdEmpresaGTA
        {
            get { return idEmpresaGta; }
            set
            {
                if (Nullable.Equals(idEmpresaGta, value))
                    return;
                idEmpresaGta = value;
                OnPropertyChanged("IdEmpresaGTA");
            }
        }

        public int? IdNotaDeFornecedor
        {
            get { return idNotaDeFornecedor; }
            set
            {
                if (Nullable.Equals(idNotaDeFornecedor, value))
                    return;
                idNotaDeFornecedor = value;
                OnPropertyChanged("IdNotaDeFornecedor");
            }
        }

        public int? IdNotaDeSaida
        {
            get { return idNotaDeSaida; }
            set
            {
                if (Nullable.Equals(idNotaDeSaida, value))
                    return;
                idNotaDeSaida = value;
                OnPropertyChanged("IdNotaDeSaida");
            }
        }

        public TipoDeMovimentoDeRebanhoVO TipoDeMovimento
        {
            // Looked up from the id on every read, with no caching.
            get { return TipoDeMovimentoDeRebanhoVO.Tipo(IdTipoDeMovimento); }
        }

        public List<Item> Itens
        {
            get { return itens; }
            set
            {
                if (itens == value)
                    return;
                itens = value;
                // Both IdsDosAnimaisMovimentados and Animais are computed from Itens, so they are
                // announced with it.
                OnPropertyChanged("IdsDosAnimaisMovimentados");
                OnPropertyChanged("Animais");
                OnPropertyChanged("Itens");
            }
        }

        public List<int> IdsDosAnimaisMovimentados
        {
            get
            {
                // Example: items with IdAnimal 5, 5 and 8 give [5, 8]; items whose IdAnimal was
                // never set add a single 0.
                if (Itens != null && Itens.Any())
                    return Itens.Select(m => m.IdAnimal).Distinct().ToList();
                // A fresh empty list is returned, never null.
                return new List<int>();
            }
        }

        /// <summary>
        /// Apenas animais que estão sendo criados agora... não impacta nas consultas pois animais já movimentados são recuperados do banco de dados.
        /// </summary>
        public List<AnimalBO> Animais
        {
            get
            {
                if (Itens == null)
                    return new List<AnimalBO>();
                // Keeps item order and skips items with no Animal object.
                return Itens.Where(i => i.Animal != null).Select(i => i.Animal).ToList();
            }
        }

        /// <summary>
        /// Throws one exception whose message lists every distinct problem, one per line; returns
        /// normally when none was found.
        /// </summary>
        public void Valida()
        {
            StringBuilder erros = new StringBuilder();

            // DateTime.MinValue is the default of an unset DateTime, so it marks a missing date.
            if (Data == DateTime.MinValue)
                erros.AppendLine("Data não informada!");
            // The compare is against DateTime.Today, the local date at midnight.
            // Only the date part of Data is compared, so any time on today's date is accepted.
            if (Data.Date > DateTime.Today)
                erros.AppendLine("A data está no futuro!");
            if (IdTipoDeMovimento == 0)
                erros.AppendLine("Tipo de movimento não informado!");
            if (IdLocal == 0)
                erros.AppendLine("Local não informado!");
            if (Itens == null || !Itens.Any())
                erros.AppendLine("Não constam os animais movimentados!");
            else
            {
                TipoDeMovimentoDeRebanhoVO tipoDeMovimento = TipoDeMovimentoDeRebanhoVO.Tipo(IdTipoDeMovimento);
                foreach (Item item in Itens)
                {
                    try
                    {
                        item.Valida(tipoDeMovimento);
                    }
                    catch (Exception err)
                    {
                        // Contains is a substring test, so two items with Peso 0 add "Peso não
                        // informado!" once, and any message already contained in the collected
                        // text is also dropped.
                        if (!erros.ToString().Contains(err.Message))
                            erros.AppendLine(err.Message);
                    }
                }
            }
            // Runs whether or not the item loop ran; with no items Animais is empty and this loop
            // does nothing.
            foreach (var animal in Animais)
            {
                try
                {
                    animal.Valida();
                }
                catch (Exception err)
                {
                    if (!erros.ToString().Contains(err.Message))
                        erros.AppendLine(err.Message);
                }
            }
            if (erros.Length > 0)
                throw new Exception(erros.ToString());
        }

        /// <summary>
        /// Does not call Valida itself, so validation must happen before this is called.
        /// </summary>
        public void Salva()
        {
            if (Animais.Any())
            {
                repositorio.Animais.SalvaAnimais(Animais);
                // The animals are submitted before propagaIdsDosAnimais runs, so the Ids it copies
                // are the ones read after this submit.
                repositorio.SubmitChanges();
                propagaIdsDosAnimais();
            }

            repositorio.MovimentosDeRebanho.SalvaMovimento(this);
            // The movement is submitted before SalvaItens runs, so the items are saved against a
            // movement already submitted.
            repositorio.SubmitChanges();
            repositorio.MovimentosDeRebanho.SalvaItens(this);
            repositorio.SubmitChanges();
        }

        private void propagaId()
        {
            if (Itens == null)
                return;
            foreach (var item in Itens)
            {
                item.Id = Id;
            }
        }

        private void propagaIdsDosAnimais()
        {
            if (Itens == null)
                return;
            foreach (var item in Itens)
            {
                // Items with no Animal keep their current IdAnimal; an item whose Animal.Id is 42
                // gets IdAnimal 42.
                item.IdAnimal = item.Animal == null ? item.IdAnimal : item.Animal.Id;
            }
        }

        #region classes internas
        /// <summary>
        /// One animal's line in the movement, with its age, weight and value.
        /// </summary>
        public class Item : BasicBO
        {
            private int idMovimento;
            private int idAnimal;
            private int idade;
            private decimal peso;
            private decimal valor;
            private AnimalBO animal;

            public int IdMovimento
            {
                get { return idMovimento; }
                set
                {
                    if (idMovimento == value)
                        return;
                    idMovimento = value;
                    OnPropertyChanged("IdMovimento");
                }
            }

            public int IdAnimal
            {
                get { return idAnimal; }
                set
                {
                    if (idAnimal == value)
                        return;
                    idAnimal = value;
                    OnPropertyChanged("IdAnimal");
                }
            }

            public int Idade
            {
                get { return idade; }
                set
                {
                    if (idade == value)
                        return;
                    idade = value;
                    OnPropertyChanged("Idade");
                }
            }

            public decimal Peso
            {
                get { return peso; }
                set
                {
                    if (decimal.Equals(peso, value))
                        return;
                    peso = value;
                    OnPropertyChanged("Peso");
                }
            }

            public decimal Valor
            {
                get { return valor; }
                set
                {
                    if (decimal.Equals(valor, value))
                        return;
                    valor = value;
                    OnPropertyChanged("Valor");
                }
            }

            public AnimalBO Animal
            {
                get { return animal; }
                set
                {
                    if (animal == value)
                        return;
                    animal = value;
                    OnPropertyChanged("Animal");
                }
            }

            /// <summary>
            /// Only Peso is checked: 0 or any negative weight throws with a single message line.
            /// </summary>
            public void Valida(TipoDeMovimentoDeRebanhoVO tipoDeMovimento)
            {
                StringBuilder erros = new StringBuilder();
                if (Peso <= 0)
                    erros.AppendLine("Peso não informado!");

                if (erros.Length > 0)
                    throw new Exception(erros.ToString());
            }
        }
        #endregion
    }
}
