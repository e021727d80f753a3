/*
 * Repository contract that lists AnimalBO objects for a set of ids and saves one or many.
 */
using System.Collections.Generic;
using Domain.bo;

namespace Domain.interfaces
{
	public interface IAnimalRepository
	{
		List<AnimalBO> ListaAnimais(IEnumerable<int> idsAnimais);

		void SalvaAnimal(AnimalBO animal);

		void SalvaAnimais(IEnumerable<AnimalBO> animais);
	}
}
