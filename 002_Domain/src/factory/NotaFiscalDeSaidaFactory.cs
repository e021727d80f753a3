/*
 * Turns an already-parsed electronic invoice, or a weighing record, into a new NotaFiscalDeSaida.
 * The three overloads for the nfe200, nfe310 and nfe400 types follow the same path. They reject
 * the invoice by environment and direction, copy the header, then copy billing installments and
 * transport volumes, and then copy each item and its tax groups. The two remaining overloads build
 * a note from scratch: one from company data with a single empty item, and one from a finished,
 * unlinked weighing. The class keeps no state, so each call is independent.
 */
using System;
using Domain.bo;
using Domain.dto;
using Domain.vo;
using RENRAVO.Infra.TypeExtension;
using System.Collections.Generic;

namespace Domain.factory
{
    /// <summary>
    /// Has no fields, so overloads can be called in any order and from any caller without setup.
    /// Each overload creates a NotaFiscalDeSaida and calls Add or Insert on its Itens, Duplicatas
    /// and Volumes lists without creating them, so those lists must already exist when the object
    /// is constructed.
    /// </summary>
    public class NotaFiscalDeSaidaFactory
    {
        /// <summary>
        /// Reads the nfe200 model in a fixed order: guards, header, duplicatas, volumes, then items
        /// with their taxes. Every rejection is a plain Exception with a Portuguese message. Unlike
        /// the nfe310 and nfe400 overloads, this one keeps whatever time part the date strings
        /// carry.
        /// </summary>
        public NotaFiscalDeSaida Cria(nfe200.TNFeInfNFe nfe, TipoDeNotaFiscalDeSaida tipo)
        {
            // Runs before anything is built. Any tpAmb value other than the one equal to 0 is
            // rejected with the homologation-environment message, so no partial note is ever
            // returned.
            if (nfe.ide.tpAmb != 0)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }
            // Only the tpNF value equal to 0 maps to "ENTRADA" and is rejected just below. Every
            // other value passes as "SAÍDA". The string exists only for this comparison.
            var operacao = nfe.ide.tpNF == 0 ? "ENTRADA" : "SAÍDA";

            if (operacao == "ENTRADA")
            {
                throw new Exception("Sem suporte a notas fiscais de ENTRADA!");
            }

            var nf = new NotaFiscalDeSaida();

            nf.Tipo = tipo;
            // Convert.ToDateTime parses dEmi with the current culture. No .Date is applied here,
            // so a time component in the text is kept, unlike in the other two schema overloads.
            nf.DataDeEmissao = Convert.ToDateTime(nfe.ide.dEmi);
            // When dSaiEnt is absent, the emission date is reused, so DataDeSaida is never left
            // unset by this overload.
            nf.DataDeSaida = nfe.ide.dSaiEnt == null ? nf.DataDeEmissao : Convert.ToDateTime(nfe.ide.dSaiEnt);
            // Strips every dot from the number text, for example "1.234" becomes "1234". Any other
            // character is kept as it is.
            nf.NumeroNotaFiscal = nfe.ide.nNF.Replace(".", "");
            nf.SerieNotaFiscal = nfe.ide.serie;
            // emit.Item and dest.Item are copied unformatted into the CNPJ/CPF fields for both
            // issuer and recipient.
            nf.CnpjCpfDaEmpresa = nfe.emit.Item;
            nf.NomeDaEmpresa = nfe.emit.xNome;
            nf.CnpjCpfDoCliente = nfe.dest.Item;
            nf.NomeDoCliente = nfe.dest.xNome;
            // Drops the first three characters of Id and keeps the next 44. Anything after them is
            // ignored. Id must be at least 47 characters long, or Substring throws
            // ArgumentOutOfRangeException.
            nf.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            nf.NaturezaDaOperacao = nfe.ide.natOp;

            // Yields 0 when either cobr or its dup array is missing, so the loop below is skipped
            // instead of dereferencing null.
            var numeroDeDuplicatas = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            for (int i = 0; i < numeroDeDuplicatas; i++)
            {
                var nfeDuplicata = nfe.cobr.dup[i];

                var duplicata = new NotaFiscalDeSaida.Duplicata();
                // A missing due date falls back to the note's emission date, so every installment
                // has a date.
                duplicata.DataVencimento = nfeDuplicata.dVenc == null ? nf.DataDeEmissao : Convert.ToDateTime(nfeDuplicata.dVenc);
                // A missing installment number becomes an empty string. Otherwise the text is
                // passed through LimitLength with 10.
                duplicata.NumeroParcela = nfeDuplicata.nDup == null ? string.Empty : nfeDuplicata.nDup.LimitLength(10);
                // Replaces the dot with a comma before Convert.ToDecimal, which uses the current
                // culture. For example "150.75" becomes "150,75", which reads as 150.75 only where
                // the comma is the decimal separator. Every numeric text field in this class
                // relies on that same convention. A missing value becomes 0.
                duplicata.Valor = nfeDuplicata.vDup == null ? 0 : Convert.ToDecimal(nfeDuplicata.vDup.Replace(".", ","));

                nf.Duplicatas.Add(duplicata);
            }

            // Same null-safe count as for duplicatas: a missing transp or vol array gives zero
            // volumes.
            var numeroDeVolumes = (nfe.transp == null || nfe.transp.vol == null ? 0 : nfe.transp.vol.Length);

            for (int i = 0; i < numeroDeVolumes; i++)
            {
                var nfeVolume = nfe.transp.vol[i];

                var volume = new NotaFiscalDeSaida.Volume();
                // Absent fields stay null rather than 0, unlike the duplicata value above. qVol is
                // parsed with Convert.ToInt32, so integer text is required. Text such as "2.0"
                // throws FormatException.
                volume.Quantidade = nfeVolume.qVol == null ? (int?)null : Convert.ToInt32(nfeVolume.qVol);
                volume.Especie = nfeVolume.esp;
                // Gross and net weights use the dot-to-comma conversion and stay null when the
                // source omits them.
                volume.PesoBruto = nfeVolume.pesoB == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoB.Replace(".", ","));
                volume.PesoLiquido = nfeVolume.pesoL == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoL.Replace(".", ","));

                nf.Volumes.Add(volume);
            }

            // det is iterated with no null guard, unlike cobr and transp, so the invoice must
            // carry its item array.
            foreach (var nfeItem in nfe.det)
            {
                var item = new NotaFiscalDeSaida.Item();

                item.CodigoDoItem = nfeItem.prod.cProd;
                item.Especificacoes = nfeItem.prod.xProd;
                item.AbreviaturaDaUnidadeDeMedida = nfeItem.prod.uCom;
                // qCom, vUnCom and vProd have no null fallback. These three are required, and a
                // missing one throws when Replace is called.
                item.Quantidade = Convert.ToDecimal(nfeItem.prod.qCom.Replace(".", ","));
                // The unit price is kept to four decimal places, for example 12.345678 becomes
                // 12.3457. Math.Round on a decimal rounds exact midpoints to even, so 0.12345
                // becomes 0.1234.
                item.ValorUnitario = Math.Round(Convert.ToDecimal(nfeItem.prod.vUnCom.Replace(".", ",")), 4);
                item.ValorTotal = Convert.ToDecimal(nfeItem.prod.vProd.Replace(".", ","));
                // Freight, insurance, other charges and discount are optional in the source. Each
                // defaults to 0 so the calculations below always receive numbers.
                item.ValorFrete = nfeItem.prod.vFrete == null ? 0 : Convert.ToDecimal(nfeItem.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = nfeItem.prod.vSeg == null ? 0 : Convert.ToDecimal(nfeItem.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = nfeItem.prod.vOutro == null ? 0 : Convert.ToDecimal(nfeItem.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = nfeItem.prod.vDesc == null ? 0 : Convert.ToDecimal(nfeItem.prod.vDesc.Replace(".", ","));
                // Takes the four characters starting at index 4 of the CFOP's string form and
                // parses them as an integer. The string must be at least eight characters long. If
                // characters 4 to 7 were "5102", CfopSaida would be 5102.
                item.CfopSaida = Convert.ToInt32(nfeItem.prod.CFOP.ToString().Substring(4, 4));
                // These two calls run after every price and charge field above has been set and
                // before any tax field is assigned. Whatever they compute therefore sees the tax
                // fields only in their initial state. Moving them below the tax code would change
                // what they read.
                item.CalculaValorAcrescimosEDescontos();
                item.CalculaValorLiquido();

                // imposto.Items holds a mix of tax groups. Each entry is matched by exact runtime
                // type, so only the ICMS and IPI group types are handled and any other entry is
                // skipped. The checks are separate ifs, not else-ifs, so a later matching entry
                // overwrites values set by an earlier one.
                foreach (var itemImposto in nfeItem.imposto.Items)
                {
                    if (itemImposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMS))
                    {
                        var impostoIcms = itemImposto as nfe200.TNFeInfNFeDetImpostoICMS;

                        // The ICMS variant is chosen by comparing Item's exact runtime type, so at
                        // most one of the following blocks runs for each ICMS group. A variant
                        // that sets only ValorIcms leaves ValorIcmsSt at its current value, and
                        // the reverse also holds.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS00;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        // Variant 10 carries both the normal and the substitution amounts, so both
                        // fields are filled.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS10;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        // Variant 20 fills only ValorIcms, and ValorIcmsSt keeps whatever it held.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS20;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        // Variant 30 fills only ValorIcmsSt and leaves ValorIcms untouched.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS30;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        // Variants 40, 51 and 60 force ValorIcms to 0 without reading any field of
                        // the group. ValorIcmsSt is not touched.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }

                        // Variants 70 and 90 read both vICMS and vICMSST.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS70;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMS90;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        // The Part variant also reads both amounts, through the same
                        // ConvertToDecimal extension.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSPart;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        // The ICMSST variant only zeroes ValorIcms. ValorIcmsSt is not set from
                        // this group.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }

                        // SN101 and SN102 both zero ValorIcms without reading the group.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }

                        // SN201 and SN202 fill only ValorIcmsSt. ValorIcms stays at its prior
                        // value.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN201;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN202;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        // SN500 zeroes ValorIcms only.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }

                        // SN900 is the only simplified-regime variant here that reads both
                        // amounts.
                        if (impostoIcms.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var objeto = impostoIcms.Item as nfe200.TNFeInfNFeDetImpostoICMSICMSSN900;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }
                    }

                    // An IPI group sets ValorIpi from vIPI when its Item is IPITrib, or to 0 when
                    // it is IPINT. Any other Item type leaves ValorIpi unchanged.
                    if (itemImposto.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPI))
                    {
                        var impostoIpi = itemImposto as nfe200.TNFeInfNFeDetImpostoIPI;

                        if (impostoIpi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPITrib))
                        {
                            var objeto = impostoIpi.Item as nfe200.TNFeInfNFeDetImpostoIPIIPITrib;

                            item.ValorIpi = objeto.vIPI.ConvertToDecimal();
                        }

                        if (impostoIpi.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoIPIIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }

                // PIS is read from its own property, not from the Items list. The whole block is
                // skipped when the group is absent, and ValorPis then keeps its initial value.
                var impostoPis = nfeItem.imposto.PIS;

                if (impostoPis != null)
                {
                    // Of the four PIS variants, Aliq, Qtde and Outr read vPIS, while NT sets 0.
                    // Exact type comparison means at most one branch runs.
                    if (impostoPis.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var objeto = impostoPis.Item as nfe200.TNFeInfNFeDetImpostoPISPISAliq;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var objeto = impostoPis.Item as nfe200.TNFeInfNFeDetImpostoPISPISQtde;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        item.ValorPis = 0;
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var objeto = impostoPis.Item as nfe200.TNFeInfNFeDetImpostoPISPISOutr;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }
                }

                // PISST has no variants. Its vPIS is converted directly whenever the group is
                // present.
                var impostoPisSt = nfeItem.imposto.PISST;

                if (impostoPisSt != null)
                {
                    item.ValorPisSt = impostoPisSt.vPIS.ConvertToDecimal();
                }

                // COFINS mirrors the PIS handling: the block is skipped when the group is absent,
                // and the four variants are matched by exact type, with NT giving 0.
                var impostoCofins = nfeItem.imposto.COFINS;

                if (impostoCofins != null)
                {
                    if (impostoCofins.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var objeto = impostoCofins.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var objeto = impostoCofins.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        item.ValorCofins = 0;
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var objeto = impostoCofins.Item as nfe200.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }
                }

                // COFINSST is handled like PISST, reading vCOFINS directly when present.
                var impostoCofinsSt = nfeItem.imposto.COFINSST;

                if (impostoCofinsSt != null)
                {
                    item.ValorCofinsSt = impostoCofinsSt.vCOFINS.ConvertToDecimal();
                }

                // The insert index is 0 for the first item and Count − 1 afterwards, which places
                // each new item just before the current last one. Tracing items A, B, C: [A], then
                // [B, A], then [B, C, A]. The first det entry ends up last, and the rest keep
                // their source order.
                var numeroDeItens = nf.Itens.Count == 0 ? 0 : nf.Itens.Count - 1;

                nf.Itens.Insert(numeroDeItens, item);
            }

            // The returned note is not persisted or validated further here. Totals exist only as
            // far as the item calculation methods filled them.
            return nf;
        }

        /// <summary>
        /// Same flow as the nfe200 overload, with two differences. The dhEmi/dhSaiEnt fields are
        /// truncated to the date, and the IPI group type is nfe310.TIpi.
        /// </summary>
        public NotaFiscalDeSaida Cria(nfe310.TNFeInfNFe nfe, TipoDeNotaFiscalDeSaida tipo)
        {
            // Identical guards: the tpAmb value equal to 0 is the only one accepted, and the tpNF
            // value equal to 0 is refused.
            if (nfe.ide.tpAmb != 0)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }
            var operacao = nfe.ide.tpNF == 0 ? "ENTRADA" : "SAÍDA";

            if (operacao == "ENTRADA")
            {
                throw new Exception("Sem suporte a notas fiscais de ENTRADA!");
            }

            var nf = new NotaFiscalDeSaida();

            nf.Tipo = tipo;
            // .Date drops the time, so a value at 14:30 becomes midnight of the same day. If the
            // text carries a UTC offset, Convert.ToDateTime first converts it to the machine's
            // local time, so the calendar day can shift before truncation.
            nf.DataDeEmissao = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            // The exit date falls back to the already-truncated emission date when dhSaiEnt is
            // absent.
            nf.DataDeSaida = nfe.ide.dhSaiEnt == null ? nf.DataDeEmissao : Convert.ToDateTime(nfe.ide.dhSaiEnt).Date;
            nf.NumeroNotaFiscal = nfe.ide.nNF.Replace(".", "");
            nf.SerieNotaFiscal = nfe.ide.serie;
            nf.CnpjCpfDaEmpresa = nfe.emit.Item;
            nf.NomeDaEmpresa = nfe.emit.xNome;
            nf.CnpjCpfDoCliente = nfe.dest.Item;
            nf.NomeDoCliente = nfe.dest.xNome;
            // Same key slice as in the nfe200 overload: characters 3 through 46 of Id.
            nf.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            nf.NaturezaDaOperacao = nfe.ide.natOp;

            var numeroDeDuplicatas = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            for (int i = 0; i < numeroDeDuplicatas; i++)
            {
                var nfeDuplicata = nfe.cobr.dup[i];

                var duplicata = new NotaFiscalDeSaida.Duplicata();
                // The due-date fallback here is the truncated emission date. dVenc itself is
                // parsed without truncation.
                duplicata.DataVencimento = nfeDuplicata.dVenc == null ? nf.DataDeEmissao : Convert.ToDateTime(nfeDuplicata.dVenc);
                duplicata.NumeroParcela = nfeDuplicata.nDup == null ? string.Empty : nfeDuplicata.nDup.LimitLength(10);
                duplicata.Valor = nfeDuplicata.vDup == null ? 0 : Convert.ToDecimal(nfeDuplicata.vDup.Replace(".", ","));

                nf.Duplicatas.Add(duplicata);
            }

            var numeroDeVolumes = (nfe.transp == null || nfe.transp.vol == null ? 0 : nfe.transp.vol.Length);

            // Volume parsing is identical to the nfe200 overload: integer quantity, nullable
            // weights, and dots turned into commas.
            for (int i = 0; i < numeroDeVolumes; i++)
            {
                var nfeVolume = nfe.transp.vol[i];

                var volume = new NotaFiscalDeSaida.Volume();
                volume.Quantidade = nfeVolume.qVol == null ? (int?)null : Convert.ToInt32(nfeVolume.qVol);
                volume.Especie = nfeVolume.esp;
                volume.PesoBruto = nfeVolume.pesoB == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoB.Replace(".", ","));
                volume.PesoLiquido = nfeVolume.pesoL == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoL.Replace(".", ","));

                nf.Volumes.Add(volume);
            }

            // det again has no null guard, while cobr and transp do.
            foreach (var nfeItem in nfe.det)
            {
                var item = new NotaFiscalDeSaida.Item();

                item.CodigoDoItem = nfeItem.prod.cProd;
                item.Especificacoes = nfeItem.prod.xProd;
                item.AbreviaturaDaUnidadeDeMedida = nfeItem.prod.uCom;
                item.Quantidade = Convert.ToDecimal(nfeItem.prod.qCom.Replace(".", ","));
                // The unit price gets the same four-place, round-half-to-even treatment as in the
                // nfe200 overload.
                item.ValorUnitario = Math.Round(Convert.ToDecimal(nfeItem.prod.vUnCom.Replace(".", ",")), 4);
                item.ValorTotal = Convert.ToDecimal(nfeItem.prod.vProd.Replace(".", ","));
                item.ValorFrete = nfeItem.prod.vFrete == null ? 0 : Convert.ToDecimal(nfeItem.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = nfeItem.prod.vSeg == null ? 0 : Convert.ToDecimal(nfeItem.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = nfeItem.prod.vOutro == null ? 0 : Convert.ToDecimal(nfeItem.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = nfeItem.prod.vDesc == null ? 0 : Convert.ToDecimal(nfeItem.prod.vDesc.Replace(".", ","));
                // The CFOP is still sliced from its string form here: characters 4 to 7, parsed as
                // an integer.
                item.CfopSaida = Convert.ToInt32(nfeItem.prod.CFOP.ToString().Substring(4, 4));
                // The same ordering constraint applies: both calculations run before any tax value
                // is assigned.
                item.CalculaValorAcrescimosEDescontos();
                item.CalculaValorLiquido();

                // The ICMS dispatch below matches the nfe200 one variant for variant, only with
                // nfe310 types. The same fields are filled or zeroed in each branch.
                foreach (var itemImposto in nfeItem.imposto.Items)
                {
                    if (itemImposto.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMS))
                    {
                        var impostoIcms = itemImposto as nfe310.TNFeInfNFeDetImpostoICMS;

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS00;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS10;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS20;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS30;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS70;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMS90;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSPart;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN201;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN202;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var objeto = impostoIcms.Item as nfe310.TNFeInfNFeDetImpostoICMSICMSSN900;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }
                    }

                    // In this schema the IPI group is nfe310.TIpi with TIpiIPITrib and TIpiIPINT
                    // items. Because matching uses exact types, a group of any other type would be
                    // skipped without error.
                    if (itemImposto.GetType() == typeof(nfe310.TIpi))
                    {
                        var impostoIpi = itemImposto as nfe310.TIpi;

                        if (impostoIpi.Item.GetType() == typeof(nfe310.TIpiIPITrib))
                        {
                            var objeto = impostoIpi.Item as nfe310.TIpiIPITrib;

                            item.ValorIpi = objeto.vIPI.ConvertToDecimal();
                        }

                        if (impostoIpi.Item.GetType() == typeof(nfe310.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }

                // PIS, PISST, COFINS and COFINSST below follow the same null checks and variant
                // rules as the nfe200 overload.
                var impostoPis = nfeItem.imposto.PIS;

                if (impostoPis != null)
                {
                    if (impostoPis.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var objeto = impostoPis.Item as nfe310.TNFeInfNFeDetImpostoPISPISAliq;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var objeto = impostoPis.Item as nfe310.TNFeInfNFeDetImpostoPISPISQtde;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        item.ValorPis = 0;
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var objeto = impostoPis.Item as nfe310.TNFeInfNFeDetImpostoPISPISOutr;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }
                }

                var impostoPisSt = nfeItem.imposto.PISST;

                if (impostoPisSt != null)
                {
                    item.ValorPisSt = impostoPisSt.vPIS.ConvertToDecimal();
                }

                var impostoCofins = nfeItem.imposto.COFINS;

                if (impostoCofins != null)
                {
                    if (impostoCofins.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var objeto = impostoCofins.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var objeto = impostoCofins.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        item.ValorCofins = 0;
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var objeto = impostoCofins.Item as nfe310.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }
                }

                var impostoCofinsSt = nfeItem.imposto.COFINSST;

                if (impostoCofinsSt != null)
                {
                    item.ValorCofinsSt = impostoCofinsSt.vCOFINS.ConvertToDecimal();
                }

                // Same placement rule as before: each new item goes in front of the current last
                // item.
                var numeroDeItens = nf.Itens.Count == 0 ? 0 : nf.Itens.Count - 1;

                nf.Itens.Insert(numeroDeItens, item);
            }

            return nf;
        }

        /// <summary>
        /// Identical to the nfe310 overload except for the CFOP conversion. Dates are truncated,
        /// the IPI type is TIpi, and items are placed in front of the last one.
        /// </summary>
        public NotaFiscalDeSaida Cria(nfe400.TNFeInfNFe nfe, TipoDeNotaFiscalDeSaida tipo)
        {
            if (nfe.ide.tpAmb != 0)
            {
                throw new Exception("Nota fiscal emitida em ambiente de homologação não pode ser importada!");
            }
            var operacao = nfe.ide.tpNF == 0 ? "ENTRADA" : "SAÍDA";

            if (operacao == "ENTRADA")
            {
                throw new Exception("Sem suporte a notas fiscais de ENTRADA!");
            }

            var nf = new NotaFiscalDeSaida();

            nf.Tipo = tipo;
            // Truncated to the date in the same way as in the nfe310 overload, including the
            // local-time conversion when an offset is present.
            nf.DataDeEmissao = Convert.ToDateTime(nfe.ide.dhEmi).Date;
            nf.DataDeSaida = nfe.ide.dhSaiEnt == null ? nf.DataDeEmissao : Convert.ToDateTime(nfe.ide.dhSaiEnt).Date;
            nf.NumeroNotaFiscal = nfe.ide.nNF.Replace(".", "");
            nf.SerieNotaFiscal = nfe.ide.serie;
            nf.CnpjCpfDaEmpresa = nfe.emit.Item;
            nf.NomeDaEmpresa = nfe.emit.xNome;
            nf.CnpjCpfDoCliente = nfe.dest.Item;
            nf.NomeDoCliente = nfe.dest.xNome;
            // Same 47-character minimum on Id for the 44-character slice.
            nf.ChaveDeAcesso = nfe.Id.Substring(3, 44);
            nf.NaturezaDaOperacao = nfe.ide.natOp;

            var numeroDeDuplicatas = (nfe.cobr == null || nfe.cobr.dup == null ? 0 : nfe.cobr.dup.Length);

            for (int i = 0; i < numeroDeDuplicatas; i++)
            {
                var nfeDuplicata = nfe.cobr.dup[i];

                var duplicata = new NotaFiscalDeSaida.Duplicata();
                // As in the nfe310 overload, a missing due date takes the truncated emission date.
                duplicata.DataVencimento = nfeDuplicata.dVenc == null ? nf.DataDeEmissao : Convert.ToDateTime(nfeDuplicata.dVenc);
                duplicata.NumeroParcela = nfeDuplicata.nDup == null ? string.Empty : nfeDuplicata.nDup.LimitLength(10);
                duplicata.Valor = nfeDuplicata.vDup == null ? 0 : Convert.ToDecimal(nfeDuplicata.vDup.Replace(".", ","));

                nf.Duplicatas.Add(duplicata);
            }

            var numeroDeVolumes = (nfe.transp == null || nfe.transp.vol == null ? 0 : nfe.transp.vol.Length);

            for (int i = 0; i < numeroDeVolumes; i++)
            {
                var nfeVolume = nfe.transp.vol[i];

                var volume = new NotaFiscalDeSaida.Volume();
                volume.Quantidade = nfeVolume.qVol == null ? (int?)null : Convert.ToInt32(nfeVolume.qVol);
                volume.Especie = nfeVolume.esp;
                volume.PesoBruto = nfeVolume.pesoB == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoB.Replace(".", ","));
                volume.PesoLiquido = nfeVolume.pesoL == null ? (decimal?)null : Convert.ToDecimal(nfeVolume.pesoL.Replace(".", ","));

                nf.Volumes.Add(volume);
            }

            // Each det entry becomes one Item. Prices, charges and the discount use the same
            // conversions as the other schema overloads.
            foreach (var nfeItem in nfe.det)
            {
                var item = new NotaFiscalDeSaida.Item();

                item.CodigoDoItem = nfeItem.prod.cProd;
                item.Especificacoes = nfeItem.prod.xProd;
                item.AbreviaturaDaUnidadeDeMedida = nfeItem.prod.uCom;
                item.Quantidade = Convert.ToDecimal(nfeItem.prod.qCom.Replace(".", ","));
                item.ValorUnitario = Math.Round(Convert.ToDecimal(nfeItem.prod.vUnCom.Replace(".", ",")), 4);
                item.ValorTotal = Convert.ToDecimal(nfeItem.prod.vProd.Replace(".", ","));
                item.ValorFrete = nfeItem.prod.vFrete == null ? 0 : Convert.ToDecimal(nfeItem.prod.vFrete.Replace(".", ","));
                item.ValorSeguro = nfeItem.prod.vSeg == null ? 0 : Convert.ToDecimal(nfeItem.prod.vSeg.Replace(".", ","));
                item.ValorOutrasDespesas = nfeItem.prod.vOutro == null ? 0 : Convert.ToDecimal(nfeItem.prod.vOutro.Replace(".", ","));
                item.ValorDesconto = nfeItem.prod.vDesc == null ? 0 : Convert.ToDecimal(nfeItem.prod.vDesc.Replace(".", ","));
                // Converts the CFOP value itself with Convert.ToInt32 instead of slicing its
                // string form as the older overloads do.
                item.CfopSaida = Convert.ToInt32(nfeItem.prod.CFOP);
                // These are still called before taxes, so they read the same set of fields as in
                // the other overloads.
                item.CalculaValorAcrescimosEDescontos();
                item.CalculaValorLiquido();

                // The ICMS and IPI dispatch matches the nfe310 overload, with nfe400 types.
                foreach (var itemImposto in nfeItem.imposto.Items)
                {
                    if (itemImposto.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMS))
                    {
                        var impostoIcms = itemImposto as nfe400.TNFeInfNFeDetImpostoICMS;

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS00))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS00;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS10))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS10;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS20))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS20;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS30))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS30;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS40))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS51))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS60))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS70))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS70;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMS90))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMS90;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSPart))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSPart;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSST))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN101))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN102))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN201))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN201;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN202))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN202;

                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN500))
                        {
                            item.ValorIcms = 0;
                        }

                        if (impostoIcms.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoICMSICMSSN900))
                        {
                            var objeto = impostoIcms.Item as nfe400.TNFeInfNFeDetImpostoICMSICMSSN900;

                            item.ValorIcms = objeto.vICMS.ConvertToDecimal();
                            item.ValorIcmsSt = objeto.vICMSST.ConvertToDecimal();
                        }
                    }

                    if (itemImposto.GetType() == typeof(nfe400.TIpi))
                    {
                        var impostoIpi = itemImposto as nfe400.TIpi;

                        if (impostoIpi.Item.GetType() == typeof(nfe400.TIpiIPITrib))
                        {
                            var objeto = impostoIpi.Item as nfe400.TIpiIPITrib;

                            item.ValorIpi = objeto.vIPI.ConvertToDecimal();
                        }

                        if (impostoIpi.Item.GetType() == typeof(nfe400.TIpiIPINT))
                        {
                            item.ValorIpi = 0;
                        }
                    }
                }

                // The PIS, COFINS and their ST groups are read only when present, with NT variants
                // giving 0.
                var impostoPis = nfeItem.imposto.PIS;

                if (impostoPis != null)
                {
                    if (impostoPis.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISAliq))
                    {
                        var objeto = impostoPis.Item as nfe400.TNFeInfNFeDetImpostoPISPISAliq;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISQtde))
                    {
                        var objeto = impostoPis.Item as nfe400.TNFeInfNFeDetImpostoPISPISQtde;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISNT))
                    {
                        item.ValorPis = 0;
                    }

                    if (impostoPis.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoPISPISOutr))
                    {
                        var objeto = impostoPis.Item as nfe400.TNFeInfNFeDetImpostoPISPISOutr;

                        item.ValorPis = objeto.vPIS.ConvertToDecimal();
                    }
                }

                var impostoPisSt = nfeItem.imposto.PISST;

                if (impostoPisSt != null)
                {
                    item.ValorPisSt = impostoPisSt.vPIS.ConvertToDecimal();
                }

                var impostoCofins = nfeItem.imposto.COFINS;

                if (impostoCofins != null)
                {
                    if (impostoCofins.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSAliq))
                    {
                        var objeto = impostoCofins.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSAliq;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSQtde))
                    {
                        var objeto = impostoCofins.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSQtde;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSNT))
                    {
                        item.ValorCofins = 0;
                    }

                    if (impostoCofins.Item.GetType() == typeof(nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSOutr))
                    {
                        var objeto = impostoCofins.Item as nfe400.TNFeInfNFeDetImpostoCOFINSCOFINSOutr;

                        item.ValorCofins = objeto.vCOFINS.ConvertToDecimal();
                    }
                }

                var impostoCofinsSt = nfeItem.imposto.COFINSST;

                if (impostoCofinsSt != null)
                {
                    item.ValorCofinsSt = impostoCofinsSt.vCOFINS.ConvertToDecimal();
                }

                // Uses the same before-last insertion order as the other schema overloads.
                var numeroDeItens = nf.Itens.Count == 0 ? 0 : nf.Itens.Count - 1;

                nf.Itens.Insert(numeroDeItens, item);
            }

            return nf;
        }

        /// <summary>
        /// Builds a blank note for manual entry, dated today, holding one item with only its
        /// revenue account and business unit set. Nothing is validated. empresa must be non-null
        /// because its Id and RazaoSocial are read directly. The other references may be null.
        /// </summary>
        public NotaFiscalDeSaida Cria(EmpresaBO empresa, ContaContabilDTO contaDeReceita, UnidadeDeNegocioBO unidadeDeNegocio, string serie, InscricaoEstadual inscricaoEstadual, AnoAgricolaBO anoAgricola, TipoDeNotaFiscalDeSaida tipo)
        {
            var nf = new NotaFiscalDeSaida();

            nf.Tipo = tipo;
            // Both dates come from the machine's local DateTime.Today, with no time part.
            nf.DataDeEmissao = DateTime.Today;
            nf.DataDeSaida = DateTime.Today;
            nf.IdEmpresa = empresa.Id;
            nf.NomeDaEmpresa = empresa.RazaoSocial;
            nf.SerieNotaFiscal = serie;
            // A null state registration gives a null id and an empty display name, so the name
            // field is never null. The agricultural year below follows the same pattern.
            nf.IdInscricaoEstadual = inscricaoEstadual?.Id;
            nf.NumeroENomeDaInscricaoEstadual = inscricaoEstadual == null ? string.Empty : inscricaoEstadual.NumeroENome;
            nf.IdAnoAgricola = anoAgricola?.Id;
            nf.NomeDoAnoAgricola = anoAgricola == null ? string.Empty : anoAgricola.AnoFormatado;

            // The item gets no quantity, price or tax values, and no calculation method is called
            // on it.
            var item = new NotaFiscalDeSaida.Item();
            item.IdContaDeReceita = contaDeReceita?.Id;
            // A null revenue account or business unit yields a null id paired with an empty name.
            item.NomeDaContaDeReceita = contaDeReceita == null ? string.Empty : contaDeReceita.Nome;
            item.IdUnidadeDeNegocio = unidadeDeNegocio?.Id;
            item.NomeDaUnidadeDeNegocio = unidadeDeNegocio == null ? string.Empty : unidadeDeNegocio.Nome;
            nf.Itens.Add(item);

            return nf;
        }

        /// <summary>
        /// Builds an outbound note from a weighing. It checks the weighing first, then copies the
        /// header, one item and one volume. It differs from the blank-note overload by reading
        /// empresa.Nome rather than RazaoSocial, and by calling Calcula on the item.
        /// </summary>
        public NotaFiscalDeSaida Cria(Pesagem pesagem, EmpresaBO empresa, string serie, InscricaoEstadual inscricaoEstadual, AnoAgricolaBO anoAgricola, ItemDeEstoqueBO itemDeEstoque, TipoDeNotaFiscalDeSaida tipo)
        {
            // The checks run in this order and the first failure throws. A weighing with several
            // problems therefore reports only the earliest one: company, product id, product
            // record, movement type, cancellation, completion, and then linkage.
            if (empresa == null)
            {
                throw new Exception("Cadastro da empresa não encontrado!");
            }

            if (!pesagem.IdItemDeEstoque.HasValue)
            {
                throw new Exception("Produto não informado!");
            }

            if (itemDeEstoque == null)
            {
                throw new Exception("Cadastro do produto não encontrado!");
            }

            // An exact, case- and accent-sensitive comparison. Only the string "Expedição" is
            // accepted.
            if (pesagem.TipoDeMovimentacao != "Expedição")
            {
                throw new Exception("Operação não permitida para este tipo de movimentação!");
            }

            if (pesagem.DataEHoraDoCancelamento.HasValue)
            {
                throw new Exception("Operação não permitida para pesagem cancelada!");
            }

            // Both entry and exit times must be present. The exit time feeds the dates below
            // through .Value, which would throw InvalidOperationException without this guard.
            if (!pesagem.DataEHoraDaEntrada.HasValue || !pesagem.DataEHoraDaSaida.HasValue)
            {
                throw new Exception("Pesagem ainda não finalizada!");
            }

            // Any IdVinculo value rejects the weighing, so a weighing already linked to a document
            // cannot produce another note.
            if (pesagem.IdVinculo.HasValue)
            {
                throw new Exception("Pesagem já vinculada a outro documento!");
            }

            var nf = new NotaFiscalDeSaida();
            nf.Tipo = tipo;
            // Emission and exit dates are both the date of the exit weighing. DataEHoraDaPesagem
            // keeps the full timestamp.
            nf.DataDeEmissao = pesagem.DataEHoraDaSaida.Value.Date;
            nf.DataDeSaida = pesagem.DataEHoraDaSaida.Value.Date;
            nf.IdEmpresa = empresa.Id;
            nf.NomeDaEmpresa = empresa.Nome;
            nf.SerieNotaFiscal = serie;
            nf.IdInscricaoEstadual = inscricaoEstadual?.Id;
            nf.NumeroENomeDaInscricaoEstadual = inscricaoEstadual == null ? string.Empty : inscricaoEstadual.NumeroENome;
            nf.IdAnoAgricola = anoAgricola?.Id;
            nf.NomeDoAnoAgricola = anoAgricola == null ? string.Empty : anoAgricola.AnoFormatado;
            // These fields tie the note back to the weighing: its id, scale prefix, ticket number
            // and first vehicle plate.
            nf.IdPesagem = pesagem.Id;
            nf.PrefixoDaBalanca = pesagem.PrefixoDaBalanca;
            nf.NumeroDoTicketDePesagem = pesagem.NumeroDoTicket;
            nf.DataEHoraDaPesagem = pesagem.DataEHoraDaSaida.Value;
            nf.PrimeiraPlacaDoVeiculo = pesagem.PrimeiraPlaca;

            var item = new NotaFiscalDeSaida.Item();
            // The item is added before its fields are set. The list holds the reference, so the
            // assignments below are still visible through nf.Itens.
            nf.Itens.Add(item);
            item.AbreviaturaDaUnidadeDeMedida = pesagem.AbreviaturaDaUnidadeDeMedida;
            item.Especificacoes = pesagem.NomeDoItemDeEstoque;
            // itemDeEstoque.Grupo is dereferenced, so the stock item must have a group.
            item.IdContaDeEstoque = itemDeEstoque.Grupo.IdContaContabil;
            item.IdCultura = itemDeEstoque.IdCultura;
            item.IdItem = pesagem.IdItemDeEstoque;
            item.IdUnidadeDeMedida = pesagem.IdUnidadeDeMedida;
            // The measurement unit comes from the weighing, while the storage unit comes from the
            // stock item record, so the two may differ.
            item.IdUnidadeDeMedidaParaArmazenagem = itemDeEstoque.IdUnidade;
            item.NomeDoItemDeEstoque = pesagem.NomeDoItemDeEstoque;
            // PesoLiquido.Value throws InvalidOperationException when the net weight is null.
            // Calcula runs after Quantidade is set, so it sees the weighed quantity.
            item.Quantidade = pesagem.PesoLiquido.Value;
            item.Calcula();

            var volume = new NotaFiscalDeSaida.Volume();
            volume.Especie = pesagem.AbreviaturaDaUnidadeDeMedida;
            // The gross weight is the exit weighing's weight. Null stays null, otherwise the value
            // is copied.
            volume.PesoBruto = pesagem.PesoNaSaida == null ? (decimal?)null : pesagem.PesoNaSaida.GetValueOrDefault();
            volume.PesoLiquido = pesagem.PesoLiquido == null ? (decimal?)null : pesagem.PesoLiquido.GetValueOrDefault();
            // The volume's quantity is the weighing's net weight, the same number used for the
            // item quantity above.
            volume.Quantidade = pesagem.PesoLiquido;
            nf.Volumes.Add(volume);

            // Exactly one item and one volume are attached. No duplicatas are created for a
            // weighing.
            return nf;
        }
    }
}
