using System;
using System.Collections.Generic;

namespace Domain.dto
{
    /// <summary>
    /// Animals held at one place on a date, each with its last weighing and entry value.
    /// </summary>
    public class AnimaisDTO
    {
        public List<Animal> Animais { get; set; }

        public class Animal
        {
            public int Id { get; set; }
            public string Codigo { get; set; }
            public string Categoria { get; set; }
            public int IdRaca { get; set; }
            public string NomeDaRaca { get; set; }
            public int IdLocal { get; set; }
            public DateTime DataDaEntrada { get; set; }
            public DateTime? DataDaSaida { get; set; }
            public DateTime DataDaPesagem { get; set; }
            public decimal Peso { get; set; }
            public decimal Valor { get; set; }
        }
    }
}
