/*
 * Maps each row of the Balanca table to an object through LINQ to SQL attribute mapping, with one
 * backing field and one [Column] property per column. Every setter except TimeStamp compares the
 * incoming value with the stored one and returns early on a match, so OnPropertyChanged, inherited
 * from BasicEntity, fires only on a real change. Id and TimeStamp override members of BasicEntity,
 * so code written against that base type reads the key and row version the same way for each
 * entity. Related rows are held only as integer ids such as IdEmpresa and IdBalancaAuxiliar; the
 * class declares no Association mapping.
 */
using System;
using System.Data.Linq.Mapping;

namespace Domain.entity {
      [Table(Name="Balanca")]
      public class BalancaEntity: BasicEntity {
         /// <summary>
         /// Stays 0 on a new object until the database generates the key on insert and LINQ to SQL
         /// writes it back.
         /// </summary>
         int id;
         byte[] timeStamp;
         int idEmpresa;
         string nome;
         string prefixo;
         bool ativa;
         string porta;
         string taxaDeTransmissao;
         string bitsDeDados;
         string paridade;
         string bitsDeParada;
         string nomeDoComputador;
         string controleDeFluxo;
         string comunicacao;
         string enderecoIP;
         Nullable<int> numeroDaPorta;
         string padraoDeLeitura;
         Nullable<int> idUsuarioBloqueador;
         Nullable<DateTime> dataEHoraDoBloqueio;
         Nullable<int> idBalancaAuxiliar;
   
         /// <summary>
         /// Because the key is IsDbGenerated, LINQ to SQL leaves it out of the INSERT and copies
         /// the generated value into Id after SubmitChanges, so a value assigned before insert is
         /// replaced.
         /// </summary>
         [Column(IsPrimaryKey=true,IsDbGenerated=true)]
         public override int Id {
            get {
               return id;
            }
            set {
               // Int equality is by value, so assigning the current id again raises no
               // notification.
               if(id==value) {
                  return;
               }
               id=value;
               // The string must equal the property name exactly; renaming the property without
               // changing this literal leaves listeners hearing the old name.
               OnPropertyChanged("Id");
            }
         }

         /// <summary>
         /// IsVersion makes this the column LINQ to SQL compares on update and delete to detect
         /// that the row changed since it was read, and refreshes after each submit.
         /// </summary>
         [Column(IsVersion=true)]
         public override byte[] TimeStamp {
            get {
               return timeStamp;
            }
            // Unlike the other setters there is no early return, so every assignment, even of the
            // same array instance, raises a TimeStamp notification.
            set {
               timeStamp=value;
               OnPropertyChanged("TimeStamp");
            }
         }

         /// <summary>
         /// A plain int column, so an unset IdEmpresa is 0 rather than null.
         /// </summary>
         [Column]
         public int IdEmpresa {
            get {
               return idEmpresa;
            }
            set {
               if(idEmpresa==value) {
                  return;
               }
               idEmpresa=value;
               OnPropertyChanged("IdEmpresa");
            }
         }
      
         [Column]
         public string Nome {
            get {
               return nome;
            }
            set {
               // Ordinal comparison is case-sensitive and culture-free: changing "Abc" to "abc"
               // notifies, null to null returns early, and null to "" counts as a change and
               // notifies.
               if(string.Equals(nome,value,StringComparison.Ordinal)) {
                  return;
               }
               nome=value;
               OnPropertyChanged("Nome");
            }
         }

         [Column]
         public string Prefixo {
            get {
               return prefixo;
            }
            set {
               if(string.Equals(prefixo,value,StringComparison.Ordinal)) {
                  return;
               }
               prefixo=value;
               OnPropertyChanged("Prefixo");
            }
         }
         /// <summary>
         /// The column is declared smallint while the property is bool, so the database holds a
         /// number and LINQ to SQL converts between it and true or false on read and write.
         /// </summary>
         [Column(DbType="smallint")]
         public bool Ativa {
            get {
               return ativa;
            }
            set {
               if(ativa==value) {
                  return;
               }
               ativa=value;
               OnPropertyChanged("Ativa");
            }
         }

         /// <summary>
         /// Porta and the serial-style settings below are stored as free text; nothing here parses
         /// or checks them against a set of values.
         /// </summary>
         [Column]
         public string Porta {
            get {
               return porta;
            }
            set {
               if(string.Equals(porta,value,StringComparison.Ordinal)) {
                  return;
               }
               porta=value;
               OnPropertyChanged("Porta");
            }
         }

         [Column]
         public string TaxaDeTransmissao {
            get {
               return taxaDeTransmissao;
            }
            set {
               if(string.Equals(taxaDeTransmissao,value,StringComparison.Ordinal)) {
                  return;
               }
               taxaDeTransmissao=value;
               OnPropertyChanged("TaxaDeTransmissao");
            }
         }

         [Column]
         public string BitsDeDados {
            get {
               return bitsDeDados;
            }
            set {
               if(string.Equals(bitsDeDados,value,StringComparison.Ordinal)) {
                  return;
               }
               bitsDeDados=value;
               OnPropertyChanged("BitsDeDados");
            }
         }

         [Column]
         public string Paridade {
            get {
               return paridade;
            }
            set {
               if(string.Equals(paridade,value,StringComparison.Ordinal)) {
                  return;
               }
               paridade=value;
               OnPropertyChanged("Paridade");
            }
         }

         [Column]
         public string BitsDeParada {
            get {
               return bitsDeParada;
            }
            set {
               if(string.Equals(bitsDeParada,value,StringComparison.Ordinal)) {
                  return;
               }
               bitsDeParada=value;
               OnPropertyChanged("BitsDeParada");
            }
         }

         [Column]
         public string NomeDoComputador {
            get {
               return nomeDoComputador;
            }
            set {
               if(string.Equals(nomeDoComputador,value,StringComparison.Ordinal)) {
                  return;
               }
               nomeDoComputador=value;
               OnPropertyChanged("NomeDoComputador");
            }
         }

         [Column]
         public string ControleDeFluxo {
            get {
               return controleDeFluxo;
            }
            set {
               if(string.Equals(controleDeFluxo,value,StringComparison.Ordinal)) {
                  return;
               }
               controleDeFluxo=value;
               OnPropertyChanged("ControleDeFluxo");
            }
         }

         /// <summary>
         /// Comunicacao, EnderecoIP and NumeroDaPorta are independent columns; setting one does not
         /// clear or validate the others.
         /// </summary>
         [Column]
         public string Comunicacao {
            get {
               return comunicacao;
            }
            set {
               if(string.Equals(comunicacao,value,StringComparison.Ordinal)) {
                  return;
               }
               comunicacao=value;
               OnPropertyChanged("Comunicacao");
            }
         }

         [Column]
         public string EnderecoIP {
            get {
               return enderecoIP;
            }
            set {
               if(string.Equals(enderecoIP,value,StringComparison.Ordinal)) {
                  return;
               }
               enderecoIP=value;
               OnPropertyChanged("EnderecoIP");
            }
         }

         [Column]
         public Nullable<int> NumeroDaPorta {
            get {
               return numeroDaPorta;
            }
            set {
               // Lifted == on Nullable<int>: null over null returns early, while null to 0
               // compares false and notifies, so 0 and "no value" stay distinct.
               if(numeroDaPorta==value) {
                  return;
               }
               numeroDaPorta=value;
               OnPropertyChanged("NumeroDaPorta");
            }
         }
      
         [Column]
         public string PadraoDeLeitura {
            get {
               return padraoDeLeitura;
            }
            set {
               if(string.Equals(padraoDeLeitura,value,StringComparison.Ordinal)) {
                  return;
               }
               padraoDeLeitura=value;
               OnPropertyChanged("PadraoDeLeitura");
            }
         }

         /// <summary>
         /// IdUsuarioBloqueador and DataEHoraDoBloqueio are separate columns; setting or clearing
         /// one leaves the other as it was, so callers change both together when they need them to
         /// match.
         /// </summary>
         [Column]
         public Nullable<int> IdUsuarioBloqueador {
            get {
               return idUsuarioBloqueador;
            }
            set {
               if(idUsuarioBloqueador==value) {
                  return;
               }
               idUsuarioBloqueador=value;
               OnPropertyChanged("IdUsuarioBloqueador");
            }
         }

         [Column]
         public Nullable<DateTime> DataEHoraDoBloqueio {
            get {
               return dataEHoraDoBloqueio;
            }
            set {
               // DateTime? equality compares ticks and ignores Kind, and unlike PesagemEntity this
               // setter stores the incoming Kind unchanged.
               if(dataEHoraDoBloqueio==value) {
                  return;
               }
               dataEHoraDoBloqueio=value;
               OnPropertyChanged("DataEHoraDoBloqueio");
            }
         }

         /// <summary>
         /// A nullable id with the same lifted comparison as NumeroDaPorta; null means no auxiliary
         /// id is stored.
         /// </summary>
         [Column]
         public Nullable<int> IdBalancaAuxiliar {
            get {
               return idBalancaAuxiliar;
            }
            set {
               if(idBalancaAuxiliar==value) {
                  return;
               }
               idBalancaAuxiliar=value;
               OnPropertyChanged("IdBalancaAuxiliar");
            }
         }
      }

}
