/*
 * Maps a protocol name and a controller brand code to an IDNCHandler, resolved by key from the
 * Autofac container held in the static ServiceLocator. ServiceLocator.Initialize must run before
 * GetHandler, because each GetHandler call opens a lifetime scope on that container. Protocols
 * with no keyed handler write a console message and fall through to a new FocasHandler. A protocol
 * name that does not parse raises an exception.
 */
using System;
using BriveVel.Commons;
using Autofac;

namespace Commons
{
    public class HandlerUtil
    {

        public static IDNCHandler GetHandler(string protocolType, string controllerBrand)
        {
            try
            {
                // The enum parse is case-sensitive and also accepts numeric text, so "99" parses
                // to an undefined value and reaches the default case.
                if (ProtocolType.TryParse(protocolType, out ProtocolType protocolEnum))
                {
                    // If Initialize has not been called, Container is null and this line throws;
                    // the catch below turns that into a plain Exception.
                    using var scope = ServiceLocator.Container.BeginLifetimeScope();
                    switch (protocolEnum)
                    {
                        case ProtocolType.FOCAS:
                            return scope.ResolveKeyed<IDNCHandler>(g.ce.aao());
                        case ProtocolType.EZSOCEKT:
                            return scope.ResolveKeyed<IDNCHandler>(g.ce.aap());
                        case ProtocolType.HTTP:

                            // This is an exact string comparison with "3", so a null or padded
                            // controllerBrand takes the else branch.
                            if (controllerBrand == ((int)ControllerBrandEnum.凯恩帝).ToString())
                            {
                                return scope.ResolveKeyed<IDNCHandler>(g.ce.aaq());
                            }


                            else
                                System.Console.WriteLine(g.ce.aar());
                            break;

                        case ProtocolType.LSV2:
                            return scope.ResolveKeyed<IDNCHandler>(g.ce.aas());

                        case ProtocolType.FTP:
                            System.Console.WriteLine(g.ce.aat());
                            break;
                        case ProtocolType.SharedFolder:
                            // Brand is compared as the enum's integer value in text form, so only
                            // exact numeric strings select the Mazak or Okuma handlers.
                            if (controllerBrand == ((int)ControllerBrandEnum.马扎克).ToString())
                            {
                                return scope.ResolveKeyed<IDNCHandler>(g.ce.aau());
                            }
                            else if (controllerBrand == ((int)ControllerBrandEnum.大隈).ToString())
                            {
                                return scope.ResolveKeyed<IDNCHandler>(g.ce.aav());
                            }
                            else

                                System.Console.WriteLine(g.ce.aaw());

                            break;
                        case ProtocolType.SCP:
                            System.Console.WriteLine(g.ce.aax());
                            break;
                        case ProtocolType.SSH:
                            System.Console.WriteLine(g.ce.aay());
                            break;
                        case ProtocolType.SFTP:
                            System.Console.WriteLine(g.ce.aaz());
                            break;
                        default:
                            System.Console.WriteLine(g.ce.aba());
                            break;
                    }
                }
                else
                {
                    throw new Exception(protocolType + g.ce.abb());
                }
            }
            catch (Exception e)
            {

                // Only the message is kept, so callers always receive a base Exception whatever
                // the inner type was.
                throw new Exception(e.Message);

            }


            // Reached by every case that breaks, including FTP and unsupported models.
            return new Focas.FocasHandler();
        }


    }

    public static class ServiceLocator
    {
        /// <summary>
        /// Stays null until Initialize is called; a later call replaces the container for every
        /// following GetHandler call.
        /// </summary>
        private static IContainer _container;

        public static void Initialize(IContainer container)
        {
            _container = container;
        }

        public static IContainer Container => _container;

    }
}
