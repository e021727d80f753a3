/*
 * Lists macronutrient soil analyses by fazenda id or talhao id through the static
 * AnaliseDeSoloMacroManager, using the same session pattern as the other services: validate the
 * session, Init the work unit, delegate, and FinalizeWork in a finally block. Save and delete run
 * inside a transaction and write an audit entry labelled ANÁLISES DE SOLO MACRONUTRIENTES before
 * committing, rolling back and rethrowing on any exception.
 */
using System;
using System.Collections.Generic;
using BusinessObjects.dataContext;
using BusinessObjects.manager;
using BusinessObjects.service;
using Domain.entity;

namespace SelleZaDataServices.services
{
    public class FertilidadeDoSoloService : IFertilidadeDoSoloService
    {
        public IEnumerable<AnaliseDeSoloMacro> ListaAnalisesDeSoloMacroPorFazenda(string sessionId, int idFazenda)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return AnaliseDeSoloMacroManager.GetAnalisesDeSoloMacroByFazenda(idFazenda);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public IEnumerable<AnaliseDeSoloMacro> ListaAnalisesDeSoloMacroPorTalhao(string sessionId, int idTalhao)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);

                return AnaliseDeSoloMacroManager.GetAnalisesDeSoloMacroByTalhao(idTalhao);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public AnaliseDeSoloMacro SalvaAnaliseDeSoloMacro(string sessionId, AnaliseDeSoloMacro analiseDeSoloMacro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                // Taken before the save, because analiseDeSoloMacro is replaced by the manager's
                // result on the next line; an incoming Id of 0 gives INCLUSÃO.
                string operacao = analiseDeSoloMacro.Id == 0 ? "INCLUSÃO" : "ALTERAÇÃO";

                analiseDeSoloMacro = AnaliseDeSoloMacroManager.SaveAnaliseDeSoloMacro(analiseDeSoloMacro);

                // Uses the Id of the object returned by the manager rather than the incoming one,
                // and runs before the commit so an exception here rolls back instead.
                new TransacaoRealizadaService().Salva(sessionId, "ANÁLISES DE SOLO MACRONUTRIENTES", operacao, analiseDeSoloMacro.Id);

                WorkingUnit.CommitTransaction();

                return analiseDeSoloMacro;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

        public bool ExcluiAnaliseDeSoloMacro(string sessionId, AnaliseDeSoloMacro analiseDeSoloMacro)
        {
            SessionController.ValidateSession(sessionId);
            try
            {
                WorkingUnit.Init(sessionId);
                WorkingUnit.StartTransaction();

                AnaliseDeSoloMacroManager.DeleteAnaliseDeSoloMacro(analiseDeSoloMacro);
                // The audit uses the Id of the object passed in, since the manager returns nothing
                // on delete.
                new TransacaoRealizadaService().Salva(sessionId, "ANÁLISES DE SOLO MACRONUTRIENTES", "EXCLUSÃO", analiseDeSoloMacro.Id);

                WorkingUnit.CommitTransaction();
                // true is the only value returned; a failure surfaces as a rethrown exception,
                // never as false.
                return true;
            }
            catch (Exception)
            {
                WorkingUnit.RollbackTransaction();
                throw;
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }

    }
}
