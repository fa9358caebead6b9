// Replacement for the SimpleSQL plug-in: its [PrimaryKey] attribute on row classes. Only raw SQL runs through
// SimpleSQLManager, so nothing reads it; sqlite-net maps result columns to properties by name.
using System;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class PrimaryKeyAttribute : Attribute { }
}
