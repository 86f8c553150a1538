/*
 * Supplies a ManageDbContext through Get and, being IDisposable, should be disposed by whoever
 * holds it.
 */
using System;

namespace Manage.Data.Infrastructure
{
    /// <summary>
    /// 数据库工厂
    /// </summary>
    public interface IDatabaseFactory:IDisposable
    {
        ManageDbContext Get();
    }
}
