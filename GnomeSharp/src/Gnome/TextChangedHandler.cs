/*
 * Delegate for text-changed handlers, which receive the sender and a TextChangedArgs carrying the
 * return value.
 */
namespace Gnome {

	public delegate void TextChangedHandler (object o, TextChangedArgs args);
}
