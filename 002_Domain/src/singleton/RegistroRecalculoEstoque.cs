/*
 * Keeps a process-wide set of database names: Registra adds a name, Remove drops it and Contem
 * queries it. Every method locks the same dictionary, so calls from different threads run one at a
 * time. Names are normalized with Trim and ToUpper first, so " base1 " and "BASE1" are the same
 * entry. Null or blank names are ignored by Registra and Remove, and Contem returns false for
 * them.
 */
using System;
using System.Collections.Generic;

namespace Domain.singleton
{
    public static class RegistroRecalculoEstoque
    {
        /// <summary>
        /// The dictionary is used as a set, with each key and value being the same normalized name.
        /// It is also the lock object for all three methods.
        /// </summary>
        private static readonly Dictionary<string, string> bancosDeDados = new Dictionary<string, string>();


        public static void Registra(string nomeDoBancoDeDados)
        {
            lock (bancosDeDados)
            {
                if (nomeDoBancoDeDados == null)
                {
                    return;
                }
                
                string bancoDeDados = nomeDoBancoDeDados.Trim().ToUpper();
                if (bancoDeDados.Length == 0)
                {
                    return;
                }
                
                // Registering a name that is already present does nothing, so repeated calls never
                // throw on a duplicate key.
                if (!bancosDeDados.ContainsKey(bancoDeDados))
                {
                    bancosDeDados.Add(bancoDeDados, bancoDeDados);
                }
            }
        }
        
        public static void Remove(string nomeDoBancoDeDados)
        {
            lock (bancosDeDados)
            {
                if (nomeDoBancoDeDados == null)
                {
                    return;
                }
                
                string bancoDeDados = nomeDoBancoDeDados.Trim().ToUpper();
                if (bancoDeDados.Length == 0)
                {
                    return;
                }
                
                // Removing a name that is not present is a no-op.
                if (bancosDeDados.ContainsKey(bancoDeDados))
                {
                    bancosDeDados.Remove(bancoDeDados);
                }
            }
        }
        
        public static bool Contem(string nomeDoBancoDeDados)
        {
            lock (bancosDeDados)
            {
                if (nomeDoBancoDeDados == null)
                {
                    return false;
                }
                
                string bancoDeDados = nomeDoBancoDeDados.Trim().ToUpper();
                if (bancoDeDados.Length == 0)
                {
                    return false;
                }
                
                return bancosDeDados.ContainsKey(bancoDeDados);
            }
        }
    }
}
