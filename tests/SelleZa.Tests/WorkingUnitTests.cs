/*
 * Exercises the WorkingUnit context against the shared host database. It checks that an unknown
 * session key is refused. It then saves a row inside a transaction, sees it, and rolls it back.
 * Finally it commits a second row and reads it back through a repository opened without a session.
 * Each block pairs Init with FinalizeWork in a finally, so the static context is released even
 * when an assertion fails.
 */
using System;
using System.Linq;
using BusinessObjects.dataContext;
using BusinessObjects.repository;
using BusinessObjects.service;
using Domain.entity;
using Xunit;

namespace SelleZa.Tests
{
    [Collection("Host")]
    public class WorkingUnitTests
    {
        private readonly HostFixture host;

        public WorkingUnitTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Counts rows for one screen name on the current WorkingUnit context, so it only works
        /// between Init and FinalizeWork.
        /// </summary>
        private static int Conta(string tela)
        {
            return WorkingUnit.GetDb().GetTable<TransacaoRealizada>().Count(t => t.Tela == tela);
        }

        [Fact]
        public void UnknownSessionIsRefused()
        {
            var erro = Assert.Throws<Exception>(() => SessionController.ValidateSession("nao-existe"));
            Assert.Equal("Chave de sessão inválida", erro.Message);
        }

        [Fact]
        public void CommittedRowIsReadBackThroughARepositoryAndRollbackLeavesNone()
        {
            // A random eight-character suffix keeps rows left by other runs out of the counts.
            string tela = "TESTE " + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                WorkingUnit.Init(host.SessionId);
                WorkingUnit.StartTransaction();
                new TransacaoRealizadaService().Salva(host.SessionId, tela, "INCLUSÃO", 7);
                Assert.Equal(1, Conta(tela));
                WorkingUnit.RollbackTransaction();
                Assert.Equal(0, Conta(tela));
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
            // FinalizeWork has cleared the static context, so GetDb now returns null.
            Assert.Null(WorkingUnit.GetDb());

            try
            {
                WorkingUnit.Init(host.SessionId);
                WorkingUnit.StartTransaction();
                new TransacaoRealizadaService().Salva(host.SessionId, tela, "INCLUSÃO", 8);
                WorkingUnit.CommitTransaction();
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }

            try
            {
                WorkingUnit.InitWithoutSession(HostFixture.Banco);
                // Filtering on 8 matches only the committed row, since the row saved with 7 was
                // rolled back.
                var lista = new TransacaoRealizadaRepository().Lista(tela, 8);
                Assert.Single(lista);
                Assert.Equal("ADMIN", lista[0].NomeDoUsuario);
            }
            finally
            {
                WorkingUnit.FinalizeWork();
            }
        }
    }
}
