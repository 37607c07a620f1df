/*
 * Hosts a service found in a directory inside its own new AppDomain. FindServiceType scans the
 * directory's matching assemblies for the first exported type that derives from BaseServiceServer.
 * LoadFrom then builds a domain whose base directory and config file come from that type's
 * assembly, creates the server there, and returns it paired with the domain in a ServiceDomain, or
 * null if no type qualified. While this runs, the current domain's private probing path is swapped
 * to the input directory and restored afterwards.
 */
using Allabex.WCF.Services;
using System;
using System.IO;

namespace Allabex.WCF.ServiceManager {

    public class ServiceLoader {
        /// <summary>
        /// Raised on each successful load and used in the domain name, so two loads of the same
        /// type give names such as "X#1" and "X#2".
        /// </summary>
        private int serviceCounter = 0;

        public ServiceLoader () {
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += (sender, args) => {
                var result = System.Reflection.Assembly.ReflectionOnlyLoad (args.Name);
                return result;
            };
        }

        public ServiceDomain LoadFrom (string inputDir)
        {
            ServiceDomain serviceDomain = null;
            // Saved so the finally block can restore it; the input directory is set as the probing
            // path so the candidate assemblies' dependencies resolve from there.
            var currentPath = AppDomain.CurrentDomain.RelativeSearchPath;

            AppDomain.CurrentDomain.ClearPrivatePath ();
            AppDomain.CurrentDomain.AppendPrivatePath (inputDir);

            try {
                var serviceType = this.FindServiceType (inputDir);
                if (serviceType != null) {
                    serviceCounter++;
                    var domainName = string.Format ("{0}#{1}", serviceType.Name, serviceCounter);
                    var dirName = Path.GetDirectoryName (serviceType.Assembly.Location);
                    // The full assembly path with the configurator's extension appended.
                    var confFile = serviceType.Assembly.Location + Common.Configuration.Configurator.сonfigFileExtention;

                    var setup = new AppDomainSetup ();
                    setup.ApplicationName = domainName;
                    setup.ApplicationBase = dirName;
                    setup.ConfigurationFile = confFile;
                    setup.LoaderOptimization = LoaderOptimization.MultiDomain;
                    var domain = AppDomain.CreateDomain (domainName, null, setup);

                    // The instance is created inside the new domain from the assembly and type
                    // names, not from the Type object loaded here.
                    var serviceServer = (BaseServiceServer) domain.CreateInstanceAndUnwrap (serviceType.Assembly.FullName, serviceType.FullName);

                    serviceDomain = new ServiceDomain (serviceServer, domain);
                }
            } catch (Exception e) {
                throw new Exception (string.Format ("Ошибка загрузки сервиса из каталога {0}", inputDir), e);
            } finally {
                // Runs on both success and failure, so the saved probing path is put back in
                // either case.
                AppDomain.CurrentDomain.ClearPrivatePath ();
                AppDomain.CurrentDomain.AppendPrivatePath (currentPath);
            }

            return serviceDomain;
        }

        private Type FindServiceType (string dir) {
            Type serviceType = null;

            try {
                var found = false;
                // Only file names matching this pattern are examined, in the order GetFiles
                // returns them.
                var assemblies = Directory.GetFiles (dir, "Allabex*Service.dll");

                foreach (var assemblyPath in assemblies) {
                    if (found == false) {
                        var serviceName = typeof (BaseServiceServer).FullName;

                        // The candidate is loaded into the current domain so its exported types
                        // can be checked.
                        var assembly = System.Reflection.Assembly.LoadFrom (assemblyPath);
                        var types = assembly.GetExportedTypes ();

                        foreach (var type in types) {
                            // The base class itself is skipped, so only its subclasses qualify.
                            if (type.FullName.Equals (serviceName, StringComparison.CurrentCultureIgnoreCase) == false) {
                                if (IsService (type)) {
                                    serviceType = type;
                                    found = true;
                                    break;
                                }
                            }
                        }
                    } else {
                        break;
                    }
                }
            } catch (Exception e) {
                throw new Exception ("Ошибка при поиске загрузочного файла сервиса.", e);
            }

            return serviceType;
        }

        /// <summary>
        /// Walks up the base-type chain: true if the type or any ancestor has BaseServiceServer's
        /// full name, compared ignoring case; false once the chain ends at null or if any step
        /// throws.
        /// </summary>
        private bool IsService (Type type) {
            try {
                if (type != null) {
                    var serviceName = typeof (BaseServiceServer).FullName;
                    if (type.FullName.Equals (serviceName, StringComparison.CurrentCultureIgnoreCase))
                        return true;

                    return IsService (type.BaseType);
                }
                return false;
            } catch {
                return false;
            }
        }
    }
}
