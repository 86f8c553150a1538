// Stand-in for the permission library's OpenAuth.App.AutofacExt (no registry serves the library,
// nor Autofac.Mvc5): builds the Autofac 4 container of the site and sets MVC's dependency resolver.
// Each request gets its own lifetime scope (kept in HttpContext.Items, ended by RequestScopeModule),
// so the services, repositories and UnitOfWork of a request share one DatabaseFactory and so one
// ManageDbContext.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Compilation;
using System.Web.Mvc;
using Autofac;
using Manage.Data;
using Manage.Data.Infrastructure;
using Manage.Service;

namespace OpenAuth.App
{
    public static class AutofacExt
    {
        private static IContainer _container;

        public static void InitAutofac()
        {
            var builder = new ContainerBuilder();

            // Repositories, DatabaseFactory, UnitOfWork: every class of Manage.Data that implements
            // one of its interfaces; the DbContext is the DatabaseFactory's.
            builder.RegisterAssemblyTypes(typeof(IDatabaseFactory).Assembly)
                .Where(t => !typeof(System.Data.Entity.DbContext).IsAssignableFrom(t) && ImplementsOwnInterface(t, "Manage.Data"))
                .AsImplementedInterfaces().InstancePerLifetimeScope();
            builder.Register(c => c.Resolve<IDatabaseFactory>().Get()).As<IDbContext>().InstancePerLifetimeScope();
            builder.RegisterGeneric(typeof(EntityRepository<>)).As(typeof(IRepository<>)).InstancePerLifetimeScope();

            // The services of Manage.Service (AuthoriseFactory included).
            builder.RegisterAssemblyTypes(typeof(IAuthoriseFactory).Assembly)
                .Where(t => ImplementsOwnInterface(t, "Manage.Service"))
                .AsImplementedInterfaces().InstancePerLifetimeScope();

            // The apps of this library.
            builder.RegisterAssemblyTypes(typeof(AutofacExt).Assembly)
                .Where(t => t.Namespace == "OpenAuth.App" && (t.Name.EndsWith("App") || t.Name == "AppManager"))
                .AsSelf().InstancePerLifetimeScope();

            // The controllers of the site, with their apps set through their properties.
            builder.RegisterTypes(ControllerTypes().ToArray()).AsSelf().PropertiesAutowired().InstancePerDependency();

            _container = builder.Build();
            DependencyResolver.SetResolver(new AutofacResolver());
        }

        private static bool ImplementsOwnInterface(Type t, string ns)
        {
            return t.IsClass && !t.IsAbstract && t.GetInterfaces().Any(i => i.Namespace != null && i.Namespace.StartsWith(ns));
        }

        private static IEnumerable<Type> ControllerTypes()
        {
            foreach (Assembly assembly in BuildManager.GetReferencedAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types)
                {
                    if (t.IsClass && !t.IsAbstract && t.IsPublic && typeof(IController).IsAssignableFrom(t)
                        && t.Name.EndsWith("Controller", StringComparison.OrdinalIgnoreCase))
                    {
                        yield return t;
                    }
                }
            }
        }

        private const string ScopeKey = "OpenAuth.App.AutofacExt.RequestScope";

        /// <summary>The lifetime scope of the current request, begun on first use; the container outside a request.</summary>
        public static ILifetimeScope CurrentScope
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                {
                    return _container;
                }
                var scope = context.Items[ScopeKey] as ILifetimeScope;
                if (scope == null)
                {
                    scope = _container.BeginLifetimeScope();
                    context.Items[ScopeKey] = scope;
                }
                return scope;
            }
        }

        /// <summary>Ends the current request's scope (and so its DbContext).</summary>
        public static void EndRequestScope(HttpContext context)
        {
            var scope = context.Items[ScopeKey] as ILifetimeScope;
            if (scope != null)
            {
                context.Items.Remove(ScopeKey);
                scope.Dispose();
            }
        }

        private class AutofacResolver : IDependencyResolver
        {
            public object GetService(Type serviceType)
            {
                return CurrentScope.ResolveOptional(serviceType);
            }

            public IEnumerable<object> GetServices(Type serviceType)
            {
                return (IEnumerable<object>)CurrentScope.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));
            }
        }
    }

    /// <summary>Ends each request's lifetime scope; named in Web.config's modules.</summary>
    public class RequestScopeModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
            context.EndRequest += (sender, e) => AutofacExt.EndRequestScope(((HttpApplication)sender).Context);
        }

        public void Dispose()
        {
        }
    }
}
