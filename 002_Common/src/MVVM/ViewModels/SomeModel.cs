/*
 * Declares an empty model class and an empty subclass of it.
 */
using System.Runtime.CompilerServices;

namespace Common.MVVM.ViewModels
{
    public class SomeModel
    {
    }

    public class SomeModel1 : SomeModel
    {
    }
}
