/*
 * Creates a user preference holding a named variable whose value is always stored as text, with
 * int and DateTime values converted to strings.
 */
using Domain.entity;
using System;
using Domain.bo;

namespace Domain.factory
{
  public class PreferenciaDeUsuarioFactory
  {
    public PreferenciaDeUsuarioBO Cria(int idUsuario, string nomeDaVariavel, string valorDaVariavel)
    {
      var preferencia = new PreferenciaDeUsuarioBO()
        {
          IdUsuario = idUsuario,
          NomeDaVariavel = nomeDaVariavel,
          ValorDaVariavel = valorDaVariavel
        };

      return preferencia;
    }
    
    public PreferenciaDeUsuarioBO Cria(int idUsuario, string nomeDaVariavel, int valorDaVariavel)
    {
      var preferencia = new PreferenciaDeUsuarioBO()
        {
          IdUsuario = idUsuario,
          NomeDaVariavel = nomeDaVariavel,
          ValorDaVariavel = Convert.ToString(valorDaVariavel)
        };

      return preferencia;
    }
    
    public PreferenciaDeUsuarioBO Cria(int idUsuario, string nomeDaVariavel, DateTime valorDaVariavel)
    {
      var preferencia = new PreferenciaDeUsuarioBO()
        {
          IdUsuario = idUsuario,
          NomeDaVariavel = nomeDaVariavel,
          ValorDaVariavel = valorDaVariavel.ToString("dd/MM/yyyy")
        };

      return preferencia;
    }
  }
}
