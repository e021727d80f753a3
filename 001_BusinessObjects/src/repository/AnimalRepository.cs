/*
 * Maps animal rows to business objects and saves or deletes them through the shared Db context
 * from RepositoryBase. Reads go through a projection that copies six columns into AnimalBO. Both
 * save methods adapt each business object onto a new or loaded entity and hook the entity's change
 * events back to it, but they never call SubmitChanges, so their work stays pending on Db until a
 * later submit. Deletion checks that every id was found, then submits at once.
 */
using System.Linq;
using Domain.bo;
using Domain.entity;
using Domain.interfaces;
using System.Collections.Generic;
using Domain.adapter;

namespace BusinessObjects.repository
{
    public class AnimalRepository : RepositoryBase, IAnimalRepository
    {
        /// <summary>
        /// Each read builds a fresh deferred query, so nothing runs until a caller filters or
        /// enumerates it.
        /// </summary>
        private IQueryable<AnimalBO> QueryAnimaisBO
        {
            get
            {
                var animal = Db.GetTable<AnimalEntity>();

                var animalBO = (from a in animal
                                select new AnimalBO
                                           {
                                               Categoria = a.Categoria,
                                               Codigo = a.Codigo,
                                               Id = a.Id,
                                               IdRaca = a.IdRaca,
                                               Procedencia = a.Procedencia,
                                               TimeStamp = a.TimeStamp
                                           });

                return animalBO;
            }
        }

        public List<AnimalBO> ListaAnimais(IEnumerable<int> idsAnimais)
        {
            // Matches on Id, so an empty id list gives an empty list and repeated ids do not
            // repeat animals.
            return QueryAnimaisBO.Where(a =>idsAnimais.Contains(a.Id)).ToList();
        }
        public void SalvaAnimal(AnimalBO animal)
        {
            AnimalEntity _animal;

            // Id 0 marks a new animal, which is queued for insert before its fields are filled in.
            if (animal.Id == 0)
            {
                _animal = new AnimalEntity();
                Db.GetTable<AnimalEntity>().InsertOnSubmit(_animal);
            }
            else
            {
                _animal = Db.GetTable<AnimalEntity>().Cast<AnimalEntity>().FirstOrDefault(a => a.Id == animal.Id);
                if (_animal == null)
                {
                    throw new System.Exception(string.Format("Animal {0} não cadastrado!", animal.Id));
                }
            }

            new AnimalAdapter().Adapta(animal, _animal);

            // The business object's handler now receives each later property change the entity
            // raises.
            _animal.PropertyChanged += animal.BasicEntity_PropertyChanged;
        }

        public void SalvaAnimais(IEnumerable<AnimalBO> animais)
        {
            // One query loads every existing animal up front instead of one lookup per item.
            var ids = animais.Where(a => a.Id > 0).Select(a => a.Id).ToList();
            var animaisDicionario = Db.GetTable<AnimalEntity>().Where(a => ids.Contains(a.Id)).
                ToDictionary(a => a.Id);

            foreach (var a in animais)
            {
                AnimalEntity _animal;

                if (a.Id == 0)
                {
                    _animal = new AnimalEntity();
                    Db.GetTable<AnimalEntity>().InsertOnSubmit(_animal);
                }
                else
                {
                    // A negative Id is neither 0 nor loaded, so it also ends here; for ids {3, 5}
                    // with only 3 stored, 5 throws after 3 is already adapted.
                    _animal = animaisDicionario.ContainsKey(a.Id) ? animaisDicionario[a.Id] : null;
                    if (_animal == null)
                    {
                        throw new System.Exception(string.Format("Animal {0} não cadastrado!", a.Id));
                    }
                }

                new AnimalAdapter().Adapta(a, _animal);

                _animal.PropertyChanged += a.BasicEntity_PropertyChanged;
            }
        }

        public void ExcluiAnimais(IEnumerable<int> idsAnimais)
        {
            var animaisDelete = Db.GetTable<AnimalEntity>().Cast<AnimalEntity>().Where(m => idsAnimais.Contains(m.Id)).ToList();

            // Duplicates count against the result: ids [4, 4] with animal 4 stored gives 2 - 1 = 1
            // missing and throws.
            int animaisNaoEncontrados = idsAnimais.Count() - animaisDelete.Count;
            
            if (animaisNaoEncontrados > 0)
            {
                throw new System.Exception(string.Format("{0} animais(s) não encontrado(s)!", animaisNaoEncontrados));
            }

            Db.GetTable<AnimalEntity>().DeleteAllOnSubmit(animaisDelete);
            Db.SubmitChanges();
        }
    }
}
