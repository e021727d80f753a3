/*
 * Three fixed reason instances are kept in a list and an id dictionary. Motivo looks one up by id,
 * and Motivos filters the list by the exclusivity flag. Equality and hashing use only Nome.
 */
using System.Collections.Generic;
using System.Linq;

namespace Domain.vo
{
	/// <summary>
	/// Catalogue of annotation reasons; each entry carries a flag saying it is exclusive to
	/// DORNEVO.
	/// </summary>
	public class MotivoDeAnotacaoVO
	{
		public static MotivoDeAnotacaoVO JustificativaAusenciaNFPdf = new MotivoDeAnotacaoVO(1, "Justificativa ausência NF (Pdf)", true),
		   JustificativaAusenciaNFXml = new MotivoDeAnotacaoVO(2, "Justificativa ausência NF (Xml)", true),
		   JustificativaAusenciaRse = new MotivoDeAnotacaoVO(3, "Justificativa ausência RSE", true);
		   
		private static readonly List<MotivoDeAnotacaoVO> motivos = new List<MotivoDeAnotacaoVO>
		{
			JustificativaAusenciaNFPdf,
			JustificativaAusenciaNFXml,
			JustificativaAusenciaRse
		};

		private static readonly Dictionary<int, MotivoDeAnotacaoVO> dicionario = motivos.ToDictionary(t => t.Id);

		public int Id { get; set; }

		public string Nome { get; set; }

		public bool ExclusivoDORNEVO { get; set; }

		public MotivoDeAnotacaoVO() { }

		private MotivoDeAnotacaoVO(int id, string nome, bool exclusivoDORNEVO)
		{
			Id = id;
			Nome = nome;
			ExclusivoDORNEVO = exclusivoDORNEVO;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;
			var outro = obj as MotivoDeAnotacaoVO;
			if (ReferenceEquals(null, outro)) return false;
			// Only Nome is compared, so two instances with the same name but a different Id or
			// flag are equal.
			return Nome == outro.Nome;
		}

		public override int GetHashCode()
		{
			return Nome.GetHashCode();
		}

		public static bool operator ==(MotivoDeAnotacaoVO left, MotivoDeAnotacaoVO right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(MotivoDeAnotacaoVO left, MotivoDeAnotacaoVO right)
		{
			return !Equals(left, right);
		}

		public static MotivoDeAnotacaoVO Motivo(int id)
		{
			// Unknown ids, such as 0 or 4, return null rather than throwing.
			return dicionario.ContainsKey(id) ? dicionario[id] : null;
		}

		public static List<MotivoDeAnotacaoVO> Motivos(bool incluirTiposExclusivosDORNEVO)
		{
			// True returns the shared static list itself, so a caller's edits change the
			// catalogue. False builds a new list, which is empty because all three entries are
			// flagged exclusive.
			return incluirTiposExclusivosDORNEVO? motivos : motivos.Where(t => !t.ExclusivoDORNEVO).ToList();
		}
	}
}
