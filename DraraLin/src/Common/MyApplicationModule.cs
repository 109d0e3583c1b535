/*
 * Autofac setup. It registers a new SqlSugarClient per dependency, every ElroTo type under its
 * interfaces, and MiteRa types whose names end in "Data" as themselves, all scoped per lifetime
 * scope. It also adds six IDNCHandler implementations keyed by name. Once the container is built,
 * it is passed to ServiceLocator.
 */
using MiteRa.Sugar;
using Autofac;
using Commons;
using Commons.EZSocket;
using Commons.Focas;
using Commons.HEIDENHAIN;
using Commons.KND;
using Commons.MAZAK;
using Commons.OKUMA;
using SqlSugar;
using System.Reflection;

namespace DraraLin.Common;

public class MyApplicationModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        string DCN_WinformRootPath = AppContext.BaseDirectory;
        // Each consumer gets its own client, built from the application base directory.
        builder.Register<SqlSugarClient>(c => { return DatabaseInitializer.InitForWeb(DCN_WinformRootPath); }).As<SqlSugarClient>().InstancePerDependency();
        var yourAssemblyService = Assembly.Load("ElroTo");
        builder.RegisterAssemblyTypes(yourAssemblyService).AsImplementedInterfaces().InstancePerLifetimeScope();

        var yourAssemblyData = Assembly.Load("MiteRa");
        builder.RegisterAssemblyTypes(yourAssemblyData).Where(t => t.Name.EndsWith("Data")).InstancePerLifetimeScope();

        // Handlers are resolved by string key, so a caller's key must match one of these names
        // exactly.
        builder.RegisterType<FocasHandler>().Keyed<IDNCHandler>("FocasHandler");
        builder.RegisterType<EZSocketHandler>().Keyed<IDNCHandler>("EZSocketHandler");
        builder.RegisterType<KNDHandler>().Keyed<IDNCHandler>("KNDHandler");
        builder.RegisterType<MAZAKHandler>().Keyed<IDNCHandler>("MAZAKHandler");
        builder.RegisterType<OKUMAHandler>().Keyed<IDNCHandler>("OKUMAHandler");
        builder.RegisterType<HEIDENHAINHandler>().Keyed<IDNCHandler>("HEIDENHAINHandler");

        builder.RegisterBuildCallback(scope => ServiceLocator.Initialize((IContainer)scope));
    }
}
