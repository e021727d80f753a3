/*
 * Moves accounts-payable classes between entities and ClassesDeContasAPagarDTO, which carries each
 * class's id, name and DiasInicial to DiasFinal day range. Every method is static and reaches
 * storage only through ClasseDeContaAPagarDAO. Reads flatten all classes into the DTO's Classes
 * list. Delete and save first load the stored entity by the DTO's IdClasse. Save reports failure
 * through the DTO's HasErrors flag rather than by throwing.
 */
namespace BusinessObjects.manager
{
    using System;
    using System.Collections.Generic;
    using BusinessObjects.dao;
    using Domain.dto;
    using Domain.entity;

    public class ClassesDeContasAPagarManager
    {
        #region Métodos Estáticos

        public static ClassesDeContasAPagarDTO GetDTO()
        {
            ClassesDeContasAPagarDTO classesDTO = new ClassesDeContasAPagarDTO();

            List<ClasseDeContaAPagar> classesDeContasAPagar = ClasseDeContaAPagarDAO.GetAll();

            // Classes is a new list on every call and stays empty when the DAO returns no classes.
            classesDTO.Classes = new List<ClassesDeContasAPagarDTO.ClasseDTO>();
            foreach (ClasseDeContaAPagar classeDeContaAPagar in classesDeContasAPagar)
            {
                ClassesDeContasAPagarDTO.ClasseDTO classeDTO = new ClassesDeContasAPagarDTO.ClasseDTO();
                classeDTO.IdClasse = classeDeContaAPagar.Id;
                classeDTO.Nome = classeDeContaAPagar.Nome;
                classeDTO.DiasInicial = classeDeContaAPagar.DiasInicial;
                classeDTO.DiasFinal = classeDeContaAPagar.DiasFinal;

                classesDTO.Classes.Add(classeDTO);
            }

            return classesDTO;
        }

        public static Boolean DeleteClasseDeContaAPagar(ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            ClasseDeContaAPagar classeDeContaAPagar = ClasseDeContaAPagarDAO.Get(classeDTO.IdClasse);
            return ClasseDeContaAPagarDAO.Delete(classeDeContaAPagar);
        }

        public static Boolean IsUniqueClasseDeContaAPagarNome(ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            // Only Id and Nome are filled for the uniqueness check; the day range keeps its
            // defaults.
            ClasseDeContaAPagar classeDeContaAPagar = new ClasseDeContaAPagar() {Id = classeDTO.IdClasse, Nome = classeDTO.Nome};
            Boolean isUnique = ClasseDeContaAPagarDAO.IsUniqueClasseDeContaAPagarNome(classeDeContaAPagar);

            return isUnique;
        }

        public static ClassesDeContasAPagarDTO.ClasseDTO SaveClasseDeContaAPagar(ClassesDeContasAPagarDTO.ClasseDTO classeDTO)
        {
            // The stored class is loaded and its fields are overwritten from the DTO, so the DAO
            // saves the loaded entity.
            ClasseDeContaAPagar classeDeContaAPagar = ClasseDeContaAPagarDAO.Get(classeDTO.IdClasse);
            classeDeContaAPagar.Id = classeDTO.IdClasse;
            classeDeContaAPagar.Nome = classeDTO.Nome;
            classeDeContaAPagar.DiasInicial = classeDTO.DiasInicial;
            classeDeContaAPagar.DiasFinal = classeDTO.DiasFinal;

            // On errors the DTO comes back with HasErrors set and IdClasse unchanged.
            if (ClasseDeContaAPagarDAO.Save(classeDeContaAPagar).HasErrors)
            {
                classeDTO.HasErrors = true;
                return classeDTO;
            }

            // On success the DTO takes the Id the entity holds after saving.
            classeDTO.IdClasse = classeDeContaAPagar.Id;
            classeDTO.HasErrors = false;
            return classeDTO;
        }

        #endregion
    }
}
