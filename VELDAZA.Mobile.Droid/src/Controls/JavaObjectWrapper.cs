namespace VELDAZA.Mobile.Droid.Controls
{
    /// <summary>
    /// Carries a managed object where Android wants a Java object, such as a view's Tag.
    /// </summary>
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public JavaObjectWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
