/*
 * Moves accounts-receivable classes between entities and ClassesDeContasAReceberDTO, whose items
 * hold the class id, name and DiasInicial to DiasFinal day range. All methods are static and call
 * ClasseDeContaAReceberDAO for storage. Listing copies every class into a new Classes list.
 * Deleting and saving look the stored entity up by IdClasse before acting. A failed save sets
 * HasErrors on the DTO instead of throwing, and a successful one clears it.
 */
namespace BusinessObjects.manager
{
    using System;
    using System.Collections.Generic;
    using BusinessObjects.dao;
    using Domain.dto;
    using Domain.entity;

    public class ClassesDeContasAReceberManager
    {
        #region Métodos Estáticos

        public static ClassesDeContasAReceberDTO GetDTO()
        {
            ClassesDeContasAReceberDTO classesDTO = new ClassesDeContasAReceberDTO();

            List<ClasseDeContaAReceber> classesDeContasAReceber = ClasseDeContaAReceberDAO.GetAll();

            // A fresh Classes list is built on every call; with no stored classes the DTO holds an
            // empty list.
            classesDTO.Classes = new List<ClassesDeContasAReceberDTO.ClasseDTO>();
            foreach (ClasseDeContaAReceber classeDeContaAReceber in classesDeContasAReceber)
            {
                ClassesDeContasAReceberDTO.ClasseDTO classeDTO = new ClassesDeContasAReceberDTO.ClasseDTO();
                classeDTO.IdClasse    = classeDeContaAReceber.Id;
                classeDTO.Nome        = classeDeContaAReceber.Nome;
                classeDTO.DiasInicial = classeDeContaAReceber.DiasInicial;
                classeDTO.DiasFinal   = classeDeContaAReceber.DiasFinal;

                classesDTO.Classes.Add(classeDTO);
            }

            return classesDTO;
        }

        public static Boolean DeleteClasseDeContaAReceber(ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            ClasseDeContaAReceber classeDeContaAReceber = ClasseDeContaAReceberDAO.Get(classeDTO.IdClasse);
            return ClasseDeContaAReceberDAO.Delete(classeDeContaAReceber);
        }

        public static Boolean IsUniqueClasseDeContaAReceberNome(ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            // The uniqueness check receives a temporary entity with just Id and Nome set.
            ClasseDeContaAReceber classeDeContaAReceber = new ClasseDeContaAReceber() { Id = classeDTO.IdClasse, Nome = classeDTO.Nome};
            Boolean isUnique = ClasseDeContaAReceberDAO.IsUniqueClasseDeContaAReceberNome(classeDeContaAReceber);

            return isUnique;
        }

        public static ClassesDeContasAReceberDTO.ClasseDTO SaveClasseDeContaAReceber(ClassesDeContasAReceberDTO.ClasseDTO classeDTO)
        {
            // Fields are copied from the DTO onto the loaded entity, and that entity is what gets
            // saved.
            ClasseDeContaAReceber classeDeContaAReceber = ClasseDeContaAReceberDAO.Get(classeDTO.IdClasse);
            classeDeContaAReceber.Id = classeDTO.IdClasse;
            classeDeContaAReceber.Nome = classeDTO.Nome;
            classeDeContaAReceber.DiasInicial = classeDTO.DiasInicial;
            classeDeContaAReceber.DiasFinal = classeDTO.DiasFinal;

            // When the save reports errors, the DTO is flagged and returned without its IdClasse
            // being updated.
            if (ClasseDeContaAReceberDAO.Save(classeDeContaAReceber).HasErrors)
            {
                classeDTO.HasErrors = true;
                return classeDTO;
            }

            // After a successful save, the entity's Id is written back to the DTO before returning
            // it.
            classeDTO.IdClasse = classeDeContaAReceber.Id;
            classeDTO.HasErrors = false;
            return classeDTO;
        }
        #endregion
    }
}
