/*
 * Declares ProjetoFactory, a class with no members or behavior.
 */
using RENRAVO.Infra.TypeExtension;
using Domain.bo;
using Domain.entity;

namespace Domain.factory {
	public class ProjetoFactory {
	}
}
