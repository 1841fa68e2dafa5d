// Stand-in for Java.Util.Locale (Mono.Android): the system language of the configuration.
namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
