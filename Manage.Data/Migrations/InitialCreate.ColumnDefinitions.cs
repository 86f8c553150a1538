/*
 * Supplies the column layouts for an Entity Framework 6 code-first migration. Each method takes
 * the migration's ColumnBuilder and returns an anonymous object. Every property name in that
 * object becomes a column name, and every value is a column model built by the builder, which is
 * the shape DbMigration.CreateTable accepts as its column list. The methods share no state and can
 * be called in any order, while the property order inside each object sets the column order.
 */
namespace Manage.Data.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        private sealed partial class ColumnDefinitions
        {
            /// <summary>
            /// Only CategoryName, CategoryCode and CreateTime are declared non-nullable; the others
            /// leave nullable unset, which Entity Framework treats as nullable.
            /// </summary>
            internal object CategoryColumns(ColumnBuilder c)
            {
                // unicode: false asks for a non-Unicode string, so on SQL Server CategoryName
                // becomes varchar(50) rather than nvarchar(50).
                return new
                {
                    CategoryName = c.String(nullable: false, maxLength: 50, unicode: false),
                    CategoryCode = c.Guid(nullable: false),
                    Description = c.String(maxLength: 50, unicode: false),
                    CreateTime = c.Boolean(nullable: false),
                    EditTime = c.DateTime(),
                };
            }

            /// <summary>
            /// Declares twenty-two columns, most strings capped at 255 characters; IsDeleted has no
            /// maxLength and so maps to the provider's maximum-length string type.
            /// </summary>
            internal object DynaMenuColumns(ColumnBuilder c)
            {
                return new
                {
                    DynaMenuCode = c.Guid(nullable: false),
                    Name = c.String(maxLength: 255),
                    Url = c.String(maxLength: 255),
                    Icon = c.String(maxLength: 255),
                    AreaName = c.String(maxLength: 255, unicode: false),
                    ControllerName = c.String(maxLength: 255),
                    ActionName = c.String(maxLength: 255, unicode: false),
                    Remark = c.String(maxLength: 255, unicode: false),
                    IsShow = c.String(maxLength: 100),
                    CategoryName = c.String(maxLength: 50, unicode: false),
                    ParentId = c.DateTime(),
                    Level = c.String(maxLength: 50),
                    Sort = c.Int(nullable: false),
                    IsSystem = c.Int(nullable: false),
                    CreateTime = c.Int(nullable: false),
                    CreateUserId = c.Int(nullable: false),
                    EditTime = c.Boolean(nullable: false),
                    EditUserId = c.DateTime(),
                    CreateUserName = c.String(maxLength: 100),
                    EditUserName = c.String(maxLength: 30),
                    IsDeleted = c.String(),
                    Description = c.String(maxLength: 1000),
                };
            }

            /// <summary>
            /// identity: true makes Id a database-generated, auto-incrementing integer, so inserts
            /// should not supply it; CreateTime is the only nullable column here.
            /// </summary>
            internal object MenuOrderColumns(ColumnBuilder c)
            {
                return new
                {
                    Id = c.Int(nullable: false, identity: true),
                    MenuCode = c.Guid(nullable: false),
                    Sort = c.Int(nullable: false),
                    IsSystem = c.Boolean(nullable: false),
                    CreateTime = c.DateTime(),
                };
            }

            /// <summary>
            /// Id is a required string capped at 128 characters; the other string columns have no
            /// length limit, and besides Id only Status and CreateTime are required.
            /// </summary>
            internal object UserColumns(ColumnBuilder c)
            {
                return new
                {
                    Id = c.String(nullable: false, maxLength: 128),
                    Account = c.String(),
                    Password = c.String(),
                    NickName = c.String(),
                    RealName = c.String(),
                    Status = c.Boolean(nullable: false),
                    CreateTime = c.DateTime(nullable: false),
                    CreateUserId = c.String(),
                };
            }

            /// <summary>
            /// Property names are used verbatim as column names, including the lower-case wip_ and
            /// cip ones, so renaming a property renames the column; only Id, LogType, MethodName,
            /// ClassName, wip_city_name and ModuleId are non-nullable.
            /// </summary>
            internal object LogColumns(ColumnBuilder c)
            {
                return new
                {
                    Id = c.Guid(nullable: false),
                    LogType = c.Int(nullable: false),
                    LogMsg = c.String(),
                    IsSuccess = c.Int(),
                    RequestIP = c.Int(),
                    RequestUrl = c.Int(),
                    LoginUrl = c.Int(),
                    CreateUserId = c.Int(),
                    CreateTime = c.Int(),
                    CreateMonthString = c.Int(),
                    CreateDateString = c.Int(),
                    CreateUserName = c.String(),
                    Level = c.Int(),
                    MethodName = c.Boolean(nullable: false),
                    ClassName = c.Boolean(nullable: false),
                    Application = c.String(),
                    ExceptionTime = c.Int(),
                    ExceptionDateString = c.Int(),
                    wip_city_name = c.Guid(nullable: false),
                    wip_country_name = c.Int(),
                    wip_isp_name = c.String(),
                    wip_region_name = c.String(),
                    cip = c.String(),
                    cip_cname = c.String(),
                    RoleId = c.Int(),
                    RoleCode = c.String(),
                    Status = c.Int(),
                    ModuleId = c.Guid(nullable: false),
                };
            }

            /// <summary>
            /// MenuCode, Name, IsShow and Sort are required; Icon allows up to 500 characters,
            /// twice the 255 of Remark.
            /// </summary>
            internal object MenuColumns(ColumnBuilder c)
            {
                return new
                {
                    MenuCode = c.String(nullable: false, maxLength: 50),
                    Name = c.String(nullable: false, maxLength: 255),
                    IsShow = c.Boolean(nullable: false),
                    Sort = c.Int(nullable: false),
                    Remark = c.String(maxLength: 255),
                    Icon = c.String(maxLength: 500),
                    CategoryCode = c.String(maxLength: 50),
                };
            }

            /// <summary>
            /// The smallest layout: a required 128-character string Id, an unbounded nullable
            /// RoleCode and a required CreateTime.
            /// </summary>
            internal object RoleColumns(ColumnBuilder c)
            {
                return new
                {
                    Id = c.String(nullable: false, maxLength: 128),
                    RoleCode = c.String(),
                    CreateTime = c.DateTime(nullable: false),
                };
            }
        }
    }
}
