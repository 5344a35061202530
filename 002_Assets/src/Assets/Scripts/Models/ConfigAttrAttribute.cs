/*
 * Class-only attribute that records a Type in ConfigType.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class ConfigAttrAttribute : Attribute
{
    public Type ConfigType;

    public ConfigAttrAttribute(Type configType)
    {
        ConfigType = configType;
    }
}
