/*
 * Checks a ';'-separated list of e-mail addresses using only structural rules. The list must be
 * non-empty. Each entry needs exactly one '@' with non-blank text on both sides, and a domain of
 * at least two dot-separated, non-blank labels. Valida creates an instance, and
 * validaDestinatarios returns false at the first entry that fails validaDestinatario.
 */
using System;

namespace Domain.service
{
    public class ValidadorDeEmail
    {
        public static bool Valida(string destinatarios)
        {
            return new ValidadorDeEmail().validaDestinatarios(destinatarios);
        }

        private bool validaDestinatarios(string destinatarios)
        {
            if (string.IsNullOrEmpty(destinatarios))
            {
                return false;
            }

            var listaDeDestinatarios = destinatarios.Trim().Split(';');

            foreach (var destinatarioAtual in listaDeDestinatarios)
            {
                if (!validaDestinatario(destinatarioAtual))
                {
                    return false;
                }
            }

            return true;
        }

        private bool validaDestinatario(string destinatario)
        {
            if (string.IsNullOrEmpty(destinatario))
            {
                return false;
            }

            var destinatarioSeparadoPorArroba = destinatario.Trim().Split('@');

            if (destinatarioSeparadoPorArroba.Length != 2)
            {
                return false;
            }

            if (destinatarioSeparadoPorArroba[0].Trim().Equals("") || destinatarioSeparadoPorArroba[1].Trim().Equals(""))
            {
                return false;
            }

            var dominio = destinatarioSeparadoPorArroba[1].Trim();
            var dominioSeparadoPorPonto = dominio.Split('.');

            // "a@localhost" fails here because it has only one label. "a@b..com" passes this count
            // but fails below on its empty middle label.
            if (dominioSeparadoPorPonto.Length < 2)
            {
                return false;
            }

            foreach (var parteDoDominio in dominioSeparadoPorPonto)
            {
                if (parteDoDominio.Trim().Length == 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
