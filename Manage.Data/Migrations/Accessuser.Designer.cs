namespace Manage.Data.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class Accessuser : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Accessuser));
        
        string IMigrationMetadata.Id
        {
            get { return "201810160705185_Accessuser"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
