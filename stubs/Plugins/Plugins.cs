// Stand-in project for the outside libraries and SDK wrappers that cannot be had: each folder holds one.
namespace Plugins { }
