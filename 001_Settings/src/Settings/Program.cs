using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Quanedex.Common;
using Quanedex.Common.Database;
using Quanedex.Common.Entities;
using Quanedex.Entities;
using Quanedex.Global.Information;
using Quanedex.LicenseInformation;
using Quanedex.LicenseManager.Models;
using Eve;
using Eve.Crypt;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Hosting.Shell;
using Microsoft.Win32;
using Mono.Options;
using NHibernate;
using NHibernate.Linq;
using Portable.Licensing;
using Settings.CryptoBackup;
using Settings.KeyFileHandling;
using NHibernateHelper = Quanedex.Common.DbUtil.DatabaseHelper;

namespace Settings
{
	class Program
	{
		private static MachineInformation _machineInfo;

		static int Main(string[] args)
		{
			var settings = new SettingInfos();
			var options = new OptionSet {
				{
					"?|h|help", x => settings.ShowHelp = x != null
				},
				{
					"e|encrypted-data", x => settings.IsDataEncrypted = x != null
				},
				{
					"n|show-enum-values=",
					x => {
						settings.ShowEnumValues.Add (x);
					}
				},
				{
					"t|type=", x => settings.CurrentType = Type.GetType (x)
				},
				{
					"r|reset", x => settings.DoReset = x != null
				},
				{
					"u|user|user-value", x => settings.UseUserSessionFactory = x != null
				},
				{
					"s|set:",
					(k, v) => settings.SetValues.Add (new ValueInfo {Key = k, ValueType = settings.CurrentType, StringValue = v, ValueEncrypted = settings.IsDataEncrypted, UseUserSessionFactory = settings.UseUserSessionFactory})
				},
				{
					"g|get:",
					(k, v) => settings.GetValues.Add (new ValueInfo {Key = k, UseUserSessionFactory = settings.UseUserSessionFactory, OutputFileName = v})
				},
				{
					"i|in:",
					x =>
					{
						if (x != null)
							settings.InputFiles.Add (x);
						settings.HasInputFile = true;
					}
				},
				{
					"d|del|delete=", k => settings.DeleteValues.Add (new ValueInfo {Key = k, UseUserSessionFactory = settings.UseUserSessionFactory})
				},
				{
					"l|list", x => settings.ListOptions = x != null
				},
				{
					"k|keys", x => settings.ListKeys = x != null
				},
				{
					"a|admin", x => settings.IsAdmin = x != null
				},
				{
					"x|sr|set-registry:",(k, v) => settings.SetRegistryValues.Add(new ValueInfo{Key = k, ValueType = settings.CurrentType, StringValue = v, ValueEncrypted = settings.IsDataEncrypted})
				},
				{
					"f|fdb-update|db-update|update-db",x => settings.UpdateDb = x != null
				},
				{
					"activate-license=",x => settings.ActivateLicense.Add(x)
				},
				{
					"show-effective-license",x => settings.ShowEffectiveLicense = x != null
				},
				{
					"show-stored-licenses",x => settings.ShowStoredLicenses = x != null
				},
				{
					"remove-licenses|remove-all-licenses",x => settings.RemoveAllLicenses = x != null
				},
				{
					"pw-encrypt=",x => settings.PasswordsToEncrypt.Add(x)
				},
				{
					"key-file=",x => settings.KeyFileToDecrypt = x
				},
				{
					"pw|password=",x => settings.Passwords.Add(x)
				},
				{
					"stdout",x => settings.WriteToStdOut = x != null
				},
				{
					"validate-license|validate-licenses|validate",x => settings.ValidateLicenses = x != null
				},
				{
					"update-license|update-licenses",x => settings.UpdateLicenses = x != null
				},
				{
					"reset-info-id|reset-information-id",x => settings.ResetInfoId = x != null
				},
				{
					"send-info|send-information",x => settings.SendInformation = x != null
				},
				{
					"id-table|init-id-table",x => settings.InitIdTable = x != null
				},
				{
					"apply-itsg-p7c=", x => settings.ApplyItsgP7c = x
				},
				{
					"itsg-csr-folder=", x => { settings.ItsgRequestBackups.AddRange(FindItsgRequestBackups(x)); }
				},
				{
					"interactive", x => settings.Interactive = x != null
				},
				{
					"decrypt-db=", x => settings.DecryptDb = x
				},
				{
					"install-certs=", (mode, id) =>
					{
						settings.CertInstallMode = string.IsNullOrEmpty(mode) ? default(CertInstallMode) : (CertInstallMode)Enum.Parse(typeof(CertInstallMode), mode, true);
						settings.CertInstallId = !string.IsNullOrEmpty(id) ? XmlConvert.ToInt32(id) : (int?)null;	
					}
				},
				{
					"install-certs-file=", certContainerFileName => { settings.CertInstallFile = certContainerFileName; }
				}

			};
			try
			{
				List<string> extra;
				try
				{
					extra = options.Parse(args);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex.Message);
					ShowHelp(options);
					if (settings.IsAdmin)
						Console.ReadKey();
					return 1;

				}
				if (args.Length == 0)
					settings.ShowHelp = true;
				if (settings.DoReset)
					DConfiguration.ResetConfiguration();

				if (settings.GetValues.Count != 0)
				{
					using (new SettingChangeGuard(settings))
					{
						foreach (var keyInfo in settings.GetValues)
						{
							WriteValue(settings, keyInfo, GetValue(keyInfo));
						}
					}
				}

				if (settings.SetValues.Count != 0)
				{
					using (new SettingChangeGuard(settings))
					{
						foreach (ValueInfo setValue in settings.SetValues)
						{
							SetValue(setValue);
						}
					}
				}

				if (settings.HasInputFile && settings.InputFiles.Count == 0)
					settings.InputFiles = DConfiguration.SettingsInitFileNames.ToList();

				if (settings.InputFiles.Count != 0)
				{
					using (new SettingChangeGuard(settings))
					{
						foreach (string f in settings.InputFiles)
						{
							if (!File.Exists(f))
								Console.Out.WriteLine("Kein Import der Datei {0}: Datei nicht gefunden.", f);
							else
							{
								Console.Out.WriteLine("Verarbeite Datei {0}", f);
								DConfiguration.SetValues(f);
							}
						}
					}
				}

				if (settings.DeleteValues.Count != 0)
				{
					using (new SettingChangeGuard(settings))
					{
						foreach (ValueInfo delValue in settings.DeleteValues)
						{
							DelValue(delValue);
						}
					}
				}

				if (settings.ListOptions)
				{
					ListOptions();
				}

				if (settings.ListKeys)
				{
					ListKeys();
				}

				foreach (string showEnumValue in settings.ShowEnumValues)
				{
					ShowEnumValue(showEnumValue);
				}

				try
				{
					foreach (ValueInfo setValue in settings.SetRegistryValues)
					{
						SetRegistryValue(setValue);
					}
				}
				catch (UnauthorizedAccessException)
				{
					if (settings.IsAdmin)
						throw;
					RestartSettingsAsAdmin(settings.SetRegistryValues);
				}
				catch (System.Security.SecurityException)
				{
					if (settings.IsAdmin)
						throw;
					RestartSettingsAsAdmin(settings.SetRegistryValues);
				}

				if (settings.InitIdTable)
				{
					InitIdTable();
				}

				if (settings.UpdateDb)
				{
					UpdateDb();
				}

				var activeLicenses = LicenseStore.Load().ToList();
				if (settings.RemoveAllLicenses)
				{
					activeLicenses.Clear();
					LicenseStore.Save(activeLicenses);
				}

				if (settings.ValidateLicenses || settings.UpdateLicenses)
				{
					ProcessLicenses(activeLicenses, settings.ValidateLicenses, settings.UpdateLicenses, CancellationToken.None)
						.Wait();
				}

				// we have to keep new ones in the list
				activeLicenses = settings.ActivateLicense.Aggregate(activeLicenses,
						(current, licenseFileName) => ActivateLicense(current, licenseFileName).Result.ToList());

				if (settings.ValidateLicenses)
				{
					ProcessLicenses(activeLicenses, settings.ValidateLicenses, false, CancellationToken.None)
						.Wait();
				}

				if (settings.ShowStoredLicenses)
				{
					ShowStoredLicenses(activeLicenses);
				}

				if (settings.ShowEffectiveLicense)
				{
					ShowEffectiveLicense(activeLicenses);
				}

				if (!string.IsNullOrEmpty(settings.ApplyItsgP7c))
				{
					if (settings.ItsgRequestBackups.Count != 0)
						RecoverItsgCertificateFromBackup(settings.ApplyItsgP7c, settings.ItsgRequestBackups, settings.Passwords);
					else
						ApplyItsgCertificateResponse(settings.ApplyItsgP7c);
				}

				if (settings.CertInstallMode != null)
				{
					var certMode = (CertInstallMode)settings.CertInstallMode;
					if (certMode != default(CertInstallMode) && !DSystem.IsAdmin())
					{
						var ret = RestartSettingsAsAdmin($"-a \"--install-certs:{certMode:D}={settings.CertInstallId}\"");
						if (ret != 0)
							return ret;
					}
					else
						InstallCerts(certMode, settings.CertInstallId);
				}

				if (settings.CertInstallFile != null)
				{
					var certInfos = CertInstaller.Load(settings.CertInstallFile);
					if (CertInstaller.IsRootRequired(certInfos) && !DSystem.IsAdmin())
					{
						var ret = RestartSettingsAsAdmin($"-a \"--install-certs-file:{settings.CertInstallFile}\"");
						if (ret != 0)
							return ret;
					}
					else
						CertInstaller.Install(certInfos);
				}

				if (settings.PasswordsToEncrypt.Count != 0)
				{
					foreach (var p in settings.PasswordsToEncrypt)
					{
						Console.WriteLine("{0} => Olümp: {1} => Lohnabzug: {2}", p,
							CertStoreDatabase.EncryptPassword(CertStoreDatabase.FromString(p)),
							DEncryption.Encrypt(p));
					}
				}

				if (!string.IsNullOrEmpty(settings.KeyFileToDecrypt))
					TryDecryptKeyFile(settings.KeyFileToDecrypt, settings.Passwords);

				if (settings.ResetInfoId)
					InformationUtilities.Reset()
						.Wait();

				if (settings.SendInformation)
					InformationUtilities.SendInformation()
						.Wait();

				if (!string.IsNullOrEmpty(settings.DecryptDb))
					DecryptDatabase(settings.DecryptDb, settings.Passwords);

				if (settings.ShowHelp)
					ShowHelp(options);
				if (settings.Interactive)
					return RunIronPythonConsole(extra.ToArray());
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.ToString());
				if (settings.IsAdmin)
					Console.ReadKey();
				return 1;
			}
			return 0;
		}

		private static void InstallCerts(CertInstallMode mode, int? settingsCertInstallId)
		{
			var certs = new List<EveCertStore>();
			if (settingsCertInstallId == null)
			{

				using (var session = NHibernateHelper.SessionFactory.OpenStatelessSession())
				{
					var qCerts = session.Query<EveCertStore>()
						.Where(x => x.CertStoreType == CertStoreDatabase.AsString(CertStoreEntryType.P12))
						.Where(x => x.Status == EveCertStoreStatus.Valid);
					var currentCerts = qCerts.ToList();
					certs.AddRange(currentCerts);
				}
			}
			else
			{

				using (var session = NHibernateHelper.SessionFactory.OpenStatelessSession())
				{
					var cert = session.Query<EveCertStore>()
						.Fetch(x => x.Absender)
						.Single(x => x.CertStoreId == settingsCertInstallId.Value);
					certs.Add(cert);
				}
			}

			foreach (var cert in certs)
			{
				Console.WriteLine($"Install certificate with ID {cert.CertStoreId}");
				using (var session = NHibernateHelper.SessionFactory.OpenSession())
				{
					var aos = session.Query<EveCertStore>().Where(x => x.CertStoreId == cert.CertStoreId).Select(x => x.Absender).Single();
					var x509Cert = CertStoreDatabase.GetCertificate(cert);
					var accessLayer = new OstcCertStore(session, aos);
					CertInstaller.Install(CertInstaller.GetMissingCertificates(x509Cert, mode, accessLayer, false));
				}
			}
		}

		private static async Task<IReadOnlyList<License>> ActivateLicense(List<License> licenses, string licenseFileName)
		{
			License license;
			using (var licenseStream = new FileStream(licenseFileName, FileMode.Open, FileAccess.Read))
			{
				license = License.Load(licenseStream);
			}
			if (_machineInfo == null)
				_machineInfo = new MachineInformation();
			using (var manager = new LicenseManagement(_machineInfo))
			{
				var activationResult = await manager.UpdateActivationsAsync(licenses, new[] {license});
				var result = activationResult.ActiveLicenses;
				if (activationResult.IsChanged)
					LicenseStore.Save(result);
				return result;
			}
		}

		private static void DecryptDatabase(string dbFileName, List<string> passwords)
		{
			var decryptedDbFileName = dbFileName.EndsWith(".TAR.BZE", StringComparison.OrdinalIgnoreCase)
				? dbFileName.Substring(0, dbFileName.Length - 8) + ".tar.bz"
				: dbFileName + ".decrypted";
			Exception ex = null;
			using (var sourceFileStream = new FileStream(dbFileName, FileMode.Open, FileAccess.Read))
			{
				foreach (var password in passwords)
				{
					sourceFileStream.Seek(0, SeekOrigin.Begin);
					var algorithm = CryptoFactory.CreateCryptoAlgorithm(password);
					var encryptionHeader = EncryptionInfo.Load(sourceFileStream);
					if (encryptionHeader != null)
					{
						// got header, find algorithm to decrypt the data
						SymmetricAlgorithm dataAlgorithm = null;
						foreach (var keyValue in encryptionHeader.Keys)
						{
							using (var decryptor = algorithm.CreateDecryptor())
							{
								try
								{
									dataAlgorithm =
										CryptoFactory.CreateCryptoAlgorithm(decryptor.TransformFinalBlock(keyValue.Value, 0, keyValue.Value.Length));
									break;
								}
								catch (CryptographicException ex2)
								{
									ex = ex2;
								}
							}
						}
						if (dataAlgorithm == null)
							continue;
						algorithm = dataAlgorithm;
					}
					try
					{
						using (var destFileStream = new FileStream(decryptedDbFileName, FileMode.Create, FileAccess.ReadWrite))
						{
							var decoder = new CryptoStream(sourceFileStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read);
							decoder.CopyTo(destFileStream);
						}
						ex = null;
						break;
					}
					catch (Exception ex3)
					{
						ex = ex3;
					}
				}
			}
			if (ex != null)
			{
				File.Delete(decryptedDbFileName);
				Console.Error.WriteLine(ex);
			}
		}

		private static async Task ProcessLicenses(List<License> licenses, bool validate, bool update, CancellationToken ct)
		{
			using (var manager = new LicenseManagement(new MachineInformation()))
			{
				await manager.LoginAsync(ct);
				if (validate)
					await manager.ValidateActivationsAsync(licenses, ct);
				if (update)
				{
					var result = await manager.UpdateActivationsAsync(licenses, ct);
					licenses.Clear();
					licenses.AddRange(result.ActiveLicenses);
				}
				LicenseStore.Save(licenses);
			}
		}

		private static int RunIronPythonConsole(string[] args)
		{
			if (Environment.GetEnvironmentVariable("TERM") == null)
				Environment.SetEnvironmentVariable("TERM", "dumb");
			return new PythonConsoleHost().Run(args);
		}

		private static X509Certificate2Collection GetChain(X509Certificate2 cert, X509Certificate2Collection certs)
		{
			var chain = new X509Chain
			{
				ChainPolicy =
				{
					RevocationMode = X509RevocationMode.NoCheck
				}
			};
			chain.ChainPolicy.ExtraStore.AddRange(certs);
			chain.ChainPolicy.VerificationFlags |= X509VerificationFlags.AllowUnknownCertificateAuthority;
			if (!chain.Build(cert))
				throw new ArgumentException(string.Format("Cannot build certificate chain: {0}", string.Join("\n", chain.ChainStatus.Select(x => x.StatusInformation))));
			return new X509Certificate2Collection(
				chain.ChainElements.Cast<X509ChainElement>()
					.Select(x => x.Certificate)
					.ToArray());
		}

		private static void ApplyItsgCertificateResponse(ISession session, IEnumerable<EveCertStore> certStoreEntries, string p7cFileName)
		{
			var responseCerts = new X509Certificate2Collection();
			responseCerts.AddRange(new PfxData().GetCertsFromP7C(File.ReadAllBytes(p7cFileName)));
			var allCertsWithChain = responseCerts.Cast<X509Certificate2>()
				.ToList()
				.Where(x => x.Subject.Contains("BN"))
				.Select(x => new
				{
					Certificate = x,
					Chain = new X509Certificate2Collection(GetChain(x, responseCerts).Cast<X509Certificate2>().Where(y => y.Subject != x.Subject).ToArray())
				})
				.ToList();
			if (allCertsWithChain.Count == 0)
				throw new InvalidDataException("Das Zertifikat konnte in der P7C-Datei nicht gefunden werden. Das Zertifikat muss im \"Subject\" den Text BN enthalten.");
			EveCertStore lastCertStoreEntry = null;
			foreach (var certStoreEntry in certStoreEntries.OrderBy(x => x.CertStoreId))
			{
				var pwd = CertStoreDatabase.DecryptPassword(certStoreEntry.CertStorePwd);
				foreach (var certificateWithChain in allCertsWithChain)
				{
					var rawCertData = certificateWithChain.Certificate.RawData;
					var x509 = PfxData.CreatePFX(rawCertData, certStoreEntry.CertStoreKey, pwd, false);
					if (PfxData.IsCertCryptWorking(x509))
					{
						if (lastCertStoreEntry != null)
							lastCertStoreEntry.Status = EveCertStoreStatus.Cancelled;
						certStoreEntry.CertStoreBlob = x509.Export(X509ContentType.Pfx, pwd);
						certStoreEntry.CertStoreCert = rawCertData;
						certStoreEntry.CertStoreChain = certificateWithChain.Chain.Export(X509ContentType.SerializedStore);
						certStoreEntry.CertStoreEndDate = certificateWithChain.Certificate.NotAfter.ToString("yyyyMMddHHmmss");
						if (certStoreEntry.Status == EveCertStoreStatus.Requested)
							certStoreEntry.Status = EveCertStoreStatus.Valid;
						lastCertStoreEntry = certStoreEntry;
						break;
					}
				}
				// Not found, means it is invalidated
				if (certStoreEntry.Status == EveCertStoreStatus.Requested)
					certStoreEntry.Status = EveCertStoreStatus.Cancelled;
				session.SaveOrUpdate(certStoreEntry);
			}
		}

		private static void ApplyItsgCertificateResponse(string p7cFileName)
		{
			using (var session = NHibernateHelper.SessionFactory.OpenSession())
			{
				var mandant = session.Load<Mandant>(DOffice.MandantId);
				var qCertStoreEntries = session.Query<EveCertStore>()
					.Where(x => x.CertStoreBlob == null && x.CertStoreType == CertStoreEntryType.P12.ToString())
					.Where(x => x.Absender == mandant.Absender);
				var particularStoreEntries = qCertStoreEntries.ToList();
				ApplyItsgCertificateResponse(session, particularStoreEntries, p7cFileName);
				session.Flush();
			}
		}

		private static void RecoverItsgCertificateFromBackup(string p7cFileName, List<ItsgRequestBackupInfo> requestBackups,
			IEnumerable<string> passwords)
		{
			using (var session = NHibernateHelper.SessionFactory.OpenSession())
			{
				var mandant = session.Load<Mandant>(DOffice.MandantId);

				var recoveredCertStoreEntries = (from requestBackup in requestBackups
					select new
					{
						requestBackup,
						keyFileName = Path.Combine(requestBackup.Directory.FullName, requestBackup.KeyFileName)
					}
					into chk
					select new
					{
						chk,
						decryptorResult = new KeyFileDecryptor(chk.keyFileName, passwords).Execute(true).ToList()
					}
					into chkr
					where chkr.decryptorResult.Count != 0
					select new
					{
						chkr.chk.requestBackup,
						chkr.decryptorResult
					}
					into ckr
					from x in ckr.decryptorResult
					select new
					{
						requestBackup = ckr.requestBackup,
						decryptorResult = x
					}
					into decryptableRequestBackup
					select new
					{
						decryptableRequestBackup,
						requestBackup = decryptableRequestBackup.requestBackup
					}
					into rkx
					select new
					{
						rkx,
						decryptorResult = rkx.decryptableRequestBackup.decryptorResult
					}
					into kl
					select new EveCertStore
					{
						CertStoreBn = Path.GetFileNameWithoutExtension(kl.rkx.requestBackup.CsrFileName),
						CertStoreType = "P12",
						Status = EveCertStoreStatus.Requested,
						CertStorePwd = CertStoreDatabase.EncryptPassword(CertStoreDatabase.FromString(kl.decryptorResult.Password)),
						CertStoreKey = kl.decryptorResult.KeyFileData,
						CertStoreP10 = kl.rkx.requestBackup.LoadP10File(),
						Absender = mandant.Absender
					}).ToList();

				ApplyItsgCertificateResponse(session, recoveredCertStoreEntries, p7cFileName);

				session.Flush();
			}
		}

		private static IEnumerable<ItsgRequestBackupInfo> FindItsgRequestBackups(string startFolder)
		{
			if (string.IsNullOrEmpty(startFolder))
				startFolder = Path.Combine(DConfiguration.SysConfigDirUser, "Requests", "ITSG");
			var di = new DirectoryInfo(startFolder);
			var requestBackupInfos = di.GetFiles("*.csr", SearchOption.AllDirectories).Select(x => new ItsgRequestBackupInfo(x))
				.Where(x => !string.IsNullOrEmpty(x.KeyFileName))
				.ToList();
			return requestBackupInfos;
		}

		private static void InitIdTable()
		{
			using (var updater = NHibernateHelper.CreateIdUpdater())
			{
				if (updater.IsUpdateRequired)
					updater.Update(null);
			}
		}

		private static void WriteValue(SettingInfos settings, ValueInfo getValue, object value)
		{
			if (!string.IsNullOrEmpty(getValue.OutputFileName))
			{
				var bytes = value as byte[];
				if (bytes != null)
					File.WriteAllBytes(getValue.OutputFileName, bytes);
				else
				{
					var s = value as string;
					File.WriteAllText(getValue.OutputFileName, s ?? string.Format("{0}", value));
				}
			}
			else if (settings.WriteToStdOut)
			{
				if (value is byte[] data)
				{
					var buf = data;
					using (var outStream = Console.OpenStandardOutput())
					{
						outStream.Write(buf, 0, buf.Length);
					}
					return;
				}

				var dataText = string.Format("{0}", value);
				Console.Out.WriteLine(dataText);
			}
			else
			{
				if (value is byte[] data)
				{
					var text = Convert.ToBase64String(data);
					Console.Out.WriteLine(text);
					return;
				}

				var t = string.Format("{0}", value);
				Console.Out.WriteLine(t);
			}
		}

		private static void TryDecryptKeyFile(string fileName, IEnumerable<string> passwords)
		{
			var decryptor = new KeyFileDecryptor(fileName, passwords);
			decryptor.Start += (s, e) => Console.WriteLine("Test der Entschlüsselung der Datei {0}", fileName);
			decryptor.TryDecryption += (s, e) => Console.Write("Test mit passwort {0}: ", e.Password);
			decryptor.KeyFound += (s, e) => Console.WriteLine("{0} RSA-Parameter gefunden", e.DecryptorResult.RSAParameters.Count());
			decryptor.DecryptionFailed += (s, e) => Console.WriteLine("Fehlgeschlagen mit Fehler {0}", e.Exception.Message);
			decryptor.Execute(true);
		}

		private static void ShowEffectiveLicense(IEnumerable<License> licenses)
		{
			var license = new LicenseQuery(licenses);
			Console.Out.WriteLine("Aktiv  : {0}", license.IsActive);
			if (license.OfficeVariant != null)
				Console.Out.WriteLine("Produkt: {0}", license.OfficeVariant);
			var moduleIds = license.GetModuleIds();
			foreach (var moduleId in moduleIds)
			{
				var m = LicenseModuleInformation.GetDescription(moduleId, $"{license.GetModuleValue(moduleId)}");
				if (!string.IsNullOrEmpty(m))
				{
					var e = license.GetModuleExpiration(moduleId);
					Console.Out.WriteLine("Modul  : {0}, Gültig bis {1}", m, e == null ? "unendlich" : e.Value.ToString("dd.MM.yyyy"));
				}
			}
		}

		private static void ShowStoredLicenses(IEnumerable<License> licenses)
		{
			foreach (var license in licenses)
			{
				ShowLicenseInfo(license);
			}
		}

		private static void ShowLicenseInfo(License license)
		{
			var licenseInfo = LicenseCompatibility.AsLicenseInfo(license);
			var officeVariant = LicenseCompatibility.GetOfficeVariantText(licenseInfo);
			Console.Out.WriteLine("Lizenz-Schlüssel: {0}", license.Id);
			Console.Out.WriteLine("\tTyp           : {0}", license.Type);
			if (officeVariant != null)
				Console.Out.WriteLine("\tProdukt       : {0}", officeVariant);
			Console.Out.WriteLine("\tGültig bis    : {0:dd.MM.yyyy}", license.Expiration);
			Console.Out.WriteLine("\tInterne ID    : {0}", licenseInfo.ID);
			Console.Out.WriteLine("\tGeräte-ID     : {0}", license.AdditionalAttributes.Get("MachineId"));
			foreach (var description in LicenseModuleInformation.GetDescription(licenseInfo))
			{
				Console.Out.WriteLine("\t- {0}", description);
			}
		}


		private static void UpdateDb()
		{
			using (var updater = NHibernateHelper.CreateUpdater())
			{
				updater.UpdateScriptProcessing += UpdaterUpdateScriptProcessing;
				updater.UpdateScriptProcessed += UpdaterUpdateScriptProcessed;
				updater.Execute();
			}
		}

		private static void UpdaterUpdateScriptProcessed(object sender, DbUpdateExecuteScriptEventArgs e)
		{
			Console.WriteLine("Erfolgreich");
		}

		private static void UpdaterUpdateScriptProcessing(object sender, DbUpdateExecuteScriptEventArgs e)
		{
			Console.Write("Verarbeite Update {0}: ", e.Version);
		}

		private static int RestartSettingsAsAdmin(List<ValueInfo> setRegistryValues)
		{
			var argumentList = new StringBuilder();
			argumentList.Append("-a");
			var lastType = typeof(string);
			foreach (var val in setRegistryValues)
			{
				if (val.ValueType != lastType)
				{
					lastType = val.ValueType;
					switch (lastType.FullName)
					{
						case "System.String":
						case "System.Int32":
						case "System.UInt32":
							argumentList.AppendFormat(" -t={0}", lastType.FullName);
							break;
						default:
							throw new NotSupportedException(string.Format("Datentyp {0} wird für Registry-Zugriffe nicht unterstützt.",
								lastType.FullName));
					}
				}

				argumentList.AppendFormat(" \"-x:{0}={1}\"", val.Key, val.StringValue);
			}
			return RestartSettingsAsAdmin(argumentList.ToString());

		}

		private static int RestartSettingsAsAdmin(string arguments)
		{
			var fileName = Assembly.GetExecutingAssembly()
				.Location;
			using (var process = new Process())
			{
				var startInfo = new ProcessStartInfo(fileName) { Arguments = arguments, UseShellExecute = true, Verb = "runas" };
				process.StartInfo = startInfo;
				process.Start();
				process.WaitForExit();
				return process.ExitCode;
			}
		}

		private static void SetRegistryValue(ValueInfo setValue)
		{
			if (string.IsNullOrEmpty(setValue.Key))
			{
				throw new OptionException("Missing key for option -x.", "-x");
			}

			var key = setValue.Key.Substring(0, Math.Max(0, setValue.Key.LastIndexOf('\\')));
			var name = setValue.Key.Substring(setValue.Key.LastIndexOf('\\') + 1);
			var value = DConfiguration.ConvertToTargetType(setValue.StringValue, (setValue.ValueType ?? typeof(string)));
			Registry.SetValue(key, name, value);
		}

		private static void ShowEnumValue(string k)
		{
			if (string.IsNullOrEmpty(k))
				throw new OptionException("Missing key for option -n.", "-n");
			var dirPath = Path.GetDirectoryName(k);
			var fileName = Path.GetFileName(k);
			if (!string.IsNullOrEmpty(dirPath))
				throw new NotSupportedException("Es darf kein DB-Pfad angegeben sein. Die Anzeige der Enum-Werte funktioniert nur mit Properties.");
			var pi = typeof(DConfiguration).GetProperty(fileName, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty);
			if (!pi.PropertyType.IsEnum)
				throw new NotSupportedException("Es muss eine Property mit einem Enum-Typen verwendet werden.");
			foreach (var value in Enum.GetNames(pi.PropertyType))
			{
				Console.Out.WriteLine(value);
			}
		}

		private static NHibernate.ISessionFactory GetSessionFactory(ValueInfo info)
		{
			return info.UseUserSessionFactory
				? DConfiguration.SessionFactoryUser
				: DConfiguration.SessionFactoryGlobal;
		}


		private static void DelValue(ValueInfo valueInfo)
		{
			var sPath = valueInfo.Key;
			if (string.IsNullOrEmpty(sPath))
			{
				throw new OptionException("Missing key for option -d.", "-d");
			}
			var key = Path.GetDirectoryName(sPath);
			var name = Path.GetFileName(sPath);
			if (name == "*")
			{
				key = sPath;
				name = null;
			}
			if (string.IsNullOrEmpty(key))
			{
				throw new NotSupportedException("Es muss ein DB-Pfad angegeben sein. Eine Property kann nicht gelöscht werden!");
			}
			DConfiguration.DeleteSetting(GetSessionFactory(valueInfo), key, name);
		}

		private static void SetValue(ValueInfo setValue)
		{
			if (string.IsNullOrEmpty(setValue.Key))
			{
				throw new OptionException("Missing key for option -s.", "-s");
			}

			var key = Path.GetDirectoryName(setValue.Key);
			var name = Path.GetFileName(setValue.Key);
			DConfiguration.SetValueDynamic(GetSessionFactory(setValue), key, name, setValue.StringValue, setValue.ValueEncrypted, setValue.ValueType);
		}

		// shows the help
		private static void ShowHelp(OptionSet options)
		{
			options.WriteOptionDescriptions(Console.Out);
		}

		private static void ListKeys()
		{
			foreach (var settingEntry in GetSettingEntries())
			{
				Console.Out.WriteLine("{0} ({1})", settingEntry.FullPath, settingEntry.ValueTypeAsString);
			}
		}

		private class SettingEntry
		{
			public bool? IsUserDbEntry { get; set; }

			public Quanedex.Common.Entities.Settings DbEntry { get; set; }
			public PropertyInfo ConfigProperty { get; set; }

			public string IsUserDbEntryAsString
			{
				get
				{
					return IsUserDbEntry == true
						? "!"
						: String.Empty;
				}
			}

			public bool IsModule
			{
				get { return DbEntry != null && DbEntry.Path == DConfiguration.DefaultPathModules; }
			}

			public string ValueTypeAsString
			{
				get
				{
					if (DbEntry != null)
						return GetValueTypeAsString(DbEntry.Value, IsModule ? null : typeof(string));
					return GetValueTypeAsString(ConfigProperty.GetValue(null, null), ConfigProperty.PropertyType);
				}
			}

			public bool IsUsableType
			{
				get
				{
					var s = this.ValueTypeAsString;
					if (s == "System.Byte[]")
						return false;
					return true;
				}
			}

			public string StringValue
			{
				get
				{
					if (Value == null)
						return string.Empty;
					return string.Format("{0}", Value);
				}
			}

			public string FullPath
			{
				get
				{
					if (DbEntry != null)
					{
						if (IsModule)
						{
							var valTranslated = DConfiguration.GetModuleValue(DbEntry.Key);
							var val = DConfiguration.GetModuleValue(DbEntry.Key, false);
							return string.Format("{0}{1}/{2}", valTranslated == val ? "$" : string.Empty, DbEntry.Path, DbEntry.Key);
						}
						return string.Format("{0}/{1}", DbEntry.Path, DbEntry.Key);
					}
					return ConfigProperty.Name;
				}
			}

			private object Value
			{
				get
				{
					if (DbEntry != null)
						return DbEntry.Value;
					return ConfigProperty.GetValue(null, null);
				}
			}
		}

		private static Type GetValueType(object value, Type type)
		{
			if (value != null)
				return value.GetType();
			return type;
		}

		private static string GetValueTypeAsString(object value, Type type)
		{
			var vt = GetValueType(value, type);
			if (vt == null)
				return "null";
			var nt = typeof(Nullable<>);
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == nt)
			{
				return vt.GetGenericArguments()[0].FullName;
			}
			return vt.FullName;
		}

		private static string GetSimplifiedTypeName(string typeName)
		{
			if (typeName == typeof(string).FullName)
				return "string";
			if (typeName == typeof(int).FullName)
				return "int";
			if (typeName == typeof(bool).FullName)
				return "bool";
			return typeName;
		}

		private static List<SettingEntry> GetSettingEntries()
		{
			var entries = new List<SettingEntry>();
			entries.AddRange(DConfiguration.GetCurrentSettings(DConfiguration.SessionFactoryGlobal)
				.Select(x => new SettingEntry { DbEntry = x, IsUserDbEntry = false })
			);
			entries.AddRange(DConfiguration.GetCurrentSettings(DConfiguration.SessionFactoryUser)
				.Select(x => new SettingEntry { DbEntry = x, IsUserDbEntry = true })
			);
			var modules = entries.OrderByDescending(x => x.IsModule)
				.ThenBy(x => x.FullPath)
				.ToList();
			modules.AddRange(typeof(DConfiguration).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.SetProperty)
				.Where(x => x.GetSetMethod() != null)
				.OrderBy(x => x.Name)
				.Select(x => new SettingEntry
				{
					ConfigProperty = x
				})
			);
			return modules;
		}

		private static void ListOptions()
		{
			foreach (var settingEntry in GetSettingEntries())
			{
				if (!settingEntry.IsUsableType)
					continue;
				Console.Out.WriteLine("{3}{0}:{1}={2}", settingEntry.FullPath, GetSimplifiedTypeName(settingEntry.ValueTypeAsString),
					settingEntry.StringValue, settingEntry.IsUserDbEntryAsString);
			}
		}

		private static object GetValue(ValueInfo valueInfo)
		{
			var sPath = valueInfo.Key;
			if (string.IsNullOrEmpty(sPath))
			{
				throw new OptionException("Missing key for option -g.", "-g");
			}
			var key = Path.GetDirectoryName(sPath);
			var name = Path.GetFileName(sPath);

			object value;
			if (string.IsNullOrEmpty(key))
			{
				value = typeof(DConfiguration).GetProperty(name, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.GetProperty)
					.GetValue(null, null);
			}
			else
			{
				value = DConfiguration.NormalizePath(key) == DConfiguration.NormalizePath("modules") 
					? DConfiguration.GetModuleValue(name)
					: DConfiguration.GetValue(GetSessionFactory(valueInfo), key, name);
			}
			return value;
		}

		private class SettingInfos
		{
			public SettingInfos()
			{
				CurrentType = typeof(string);
				SetValues = new List<ValueInfo>();
				SetRegistryValues = new List<ValueInfo>();
				GetValues = new List<ValueInfo>();
				DeleteValues = new List<ValueInfo>();
				ShowEnumValues = new List<string>();
				InputFiles = new List<string>();
				PasswordsToEncrypt = new List<string>();
				Passwords = new List<string>();
				ItsgRequestBackups = new List<ItsgRequestBackupInfo>();
			}

			public Type CurrentType { get; set; }
			public bool UseUserSessionFactory { get; set; }
			public List<ValueInfo> SetValues { get; private set; }
			public List<ValueInfo> SetRegistryValues { get; private set; }
			public List<ValueInfo> GetValues { get; private set; }
			public List<ValueInfo> DeleteValues { get; private set; }
			public List<string> ShowEnumValues { get; private set; }
			public List<string> ActivateLicense { get; } = new List<string>();
			public List<string> PasswordsToEncrypt { get; private set; }
			public bool ShowHelp { get; set; }
			public bool ListOptions { get; set; }
			public bool ListKeys { get; set; }
			public bool IsDataEncrypted { get; set; }
			public bool DoReset { get; set; }
			public bool IsAdmin { get; set; }
			public bool HasInputFile { get; set; }
			public List<string> InputFiles { get; set; }
			public bool UpdateDb { get; set; }
			public bool ShowEffectiveLicense { get; set; }
			public bool ShowStoredLicenses { get; set; }
			public string KeyFileToDecrypt { get; set; }
			public List<string> Passwords { get; private set; }
			public bool WriteToStdOut { get; set; }
			public bool ShowLicenseModules { get; set; }
			public bool ValidateLicenses { get; set; }
			public bool UpdateLicenses { get; set; }
			public bool SendInformation { get; set; }
			public bool ResetInfoId { get; set; }
			public bool RemoveAllLicenses { get; set; }
			public bool InitIdTable { get; set; }
			public string ApplyItsgP7c { get; set; }
			public List<ItsgRequestBackupInfo> ItsgRequestBackups { get; private set; }
			public bool Interactive { get; set; }
			public string DecryptDb { get; set; }
			public CertInstallMode? CertInstallMode { get; set; }
			public int? CertInstallId { get; set; }
			public string CertInstallFile { get; set; }
		}

		private class SettingChangeGuard : IDisposable
		{
			private readonly SettingInfos _settings;

			public SettingChangeGuard(SettingInfos settings)
			{
				_settings = settings;
				DConfiguration.ConfigurationChanged += ConfigurationOnConfigurationChanged;
			}

			public void Dispose()
			{
				DConfiguration.ConfigurationChanged -= ConfigurationOnConfigurationChanged;
			}

			private void ConfigurationOnConfigurationChanged(object sender, DConfigurationChangedEventArgs e)
			{
				if (e.Settings.FullPath == Quanedex.Common.Entities.Settings.GetFullPath(DConfiguration.NormalizePath(DConfiguration.DefaultPathDb), "data"))
					_settings.SetRegistryValues.Add(new ValueInfo
					{
						Key = @"HKEY_LOCAL_MACHINE\Software\Quanedex\Install\dbpath",
						StringValue = (string)e.NewValue,
						ValueType = e.Settings.Value.GetType()
					});
			}
		}

		private class ValueInfo
		{
			public string Key { get; set; }

			public Type ValueType { get; set; }

			public string StringValue { get; set; }

			public bool ValueEncrypted { get; set; }

			public bool UseUserSessionFactory { get; set; }

			public string OutputFileName { get; set; }
		}

		private class PythonConsoleHost : ConsoleHost
		{
			protected override Type Provider { get { return typeof(PythonContext); } }

			protected override CommandLine CreateCommandLine()
			{
				return new PythonCommandLine();
			}

			protected override OptionsParser CreateOptionsParser()
			{
				return new PythonOptionsParser();
			}

			protected override ScriptRuntimeSetup CreateRuntimeSetup()
			{
				var setup = ScriptRuntimeSetup.ReadConfiguration();
				foreach (var languageSetup in setup.LanguageSetups
					.Where(languageSetup => languageSetup.FileExtensions.Contains(".py")))
				{
					languageSetup.Options["SearchPaths"] = new string[0];
				}
				return setup;
			}

			protected override void ParseHostOptions(string[] args)
			{
				foreach (var arg in args)
				{
					Options.IgnoredArgs.Add(arg);
				}
			}

			protected override void ExecuteInternal()
			{
				((HostingHelpers.GetLanguageContext(Engine)) as PythonContext).SetModuleState(typeof(ScriptEngine), Engine);
				Engine.Runtime.LoadAssembly(typeof(EveMain).Assembly);
				base.ExecuteInternal();
			}
		}

		class ItsgRequestBackupInfo
		{
			public ItsgRequestBackupInfo(FileInfo csrFileInfo)
			{
				Directory = csrFileInfo.Directory;
				CsrFileName = csrFileInfo.Name;
				var withoutExtension = Path.GetFileNameWithoutExtension(CsrFileName);
				P10FileName = Directory.GetFiles($"{withoutExtension}.p10")
					.Select(x => x.Name)
					.SingleOrDefault();
				KeyFileName = Directory.GetFiles($"{withoutExtension}.key").
					Select(x => x.Name)
					.SingleOrDefault();
			}

			public string CsrFileName { get; private set; }

			public string KeyFileName { get; private set; }

			public DirectoryInfo Directory { get; private set; }

			private string P10FileName { get; set; }

			public byte[] LoadP10File()
			{
				if (P10FileName == null)
					return null;
				var fileName = Path.Combine(Directory.FullName, P10FileName);
				if (!File.Exists(fileName))
					return null;

				return File.ReadAllBytes(fileName);
			}
		}
	}
}
