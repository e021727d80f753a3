/*
 * Builds a year-to-months tree. AddAno registers a TAno with an empty month map under its year and
 * returns it, so months can then be added with AddMes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Domain.dto {
  [DataContract(Name = "DC130")]
  public class MesesTree : DTOBase {
    private Dictionary<int, TAno> anos;
    [DataMember(Name = "A", EmitDefaultValue = false)]
    public Dictionary<int, TAno> Anos {
      get {
        return this.anos;
      }
      set {
        if (this.anos == value)
          return;
        this.anos = value;
        this.OnPropertyChanged("Anos");
      }
    }

    public TAno AddAno(int ano) {
      TAno anoAAdicionar = new TAno();
      anoAAdicionar.Ano = ano;
      anoAAdicionar.Meses = new Dictionary<int,int>();
      // Anos must be assigned first, and a year already present makes Dictionary.Add throw
      // ArgumentException.
      Anos.Add(ano, anoAAdicionar);
      return anoAAdicionar;
    }

    [DataContract(Name = "DC131")]
    public class TAno {
      [DataMember(Name = "A", EmitDefaultValue = false)]
      public int Ano { get; set; }
      [DataMember(Name = "B", EmitDefaultValue = false)]
      public Dictionary<int, int> Meses { get; set; }

      public int AddMes(int mes) {
        // The month is stored as both key and value, and a repeated month throws.
        Meses.Add(mes, mes);
        return mes;
      }
    }
  }
  
}
