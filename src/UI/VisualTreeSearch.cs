using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Reflection;

namespace CommonModule.UI
{
public class VisualTreeSearch
{
    /// <summary>
    /// The result is carried in the static _searchResult, which is reset first. The result is null
    /// when nothing matches.
    /// </summary>
    public static DependencyObject Find( DependencyObject obj, string name )
    {
        _searchResult = null;
        FindChildElementByName( obj, name );
        return _searchResult;
    }

    public static DependencyObject FindByParentType( DependencyObject child, System.Type type )
    {
        // A Hyperlink is a content element, not a Visual, and VisualTreeHelper.GetParent throws
        // for such elements.
        if ( child.ToString() == "System.Windows.Documents.Hyperlink" )
            return null;
        return SearchForParentType( child, type );
    }

    /// <summary>
    /// Tries to find a parent of a given item, that is of the type in the T generic.
    /// </summary>
    /// <typeparam name="T">The type we want to convert the result to.</typeparam>
    /// <param name="child">The element from where to start the search.</param>
    /// <returns>The object as the type we are lookin for.</returns>
    public static T TryFindParent<T>( DependencyObject child ) where T : DependencyObject
    {
        // The start element itself is never returned. The result is null once the root is passed.
        var parent = System.Windows.Media.VisualTreeHelper.GetParent( child );
        if ( parent == null )
            return default( T );
        T parentT = parent as T;
        if ( parentT != null )
            return parentT;
        return TryFindParent<T>( parent );
    }

    /// <summary>
    /// Tries to find a parent of a given item, that is of the type in the T generic.
    /// </summary>
    /// <typeparam name="T">The type we want to convert the result to.</typeparam>
    /// <param name="reference">The UIElement from where to start the search.</param>
    /// <param name="point">The Point to look for.</param>
    /// <returns>The object as the type we are lookin for.</returns>
    public static T TryFindFromPoint<T>( UIElement reference, Point point ) where T : DependencyObject
    {
        // The point is in the reference element's coordinates. The hit element itself is returned
        // when it is already a T.
        var element = reference.InputHitTest( point ) as DependencyObject;
        if ( element == null )
            return default( T );
        if ( element is T )
            return (T)element;
        return TryFindParent<T>( element );
    }

    /// <summary>
    /// Looks for a child control within a parent by type
    /// </summary>
    public static Visual GetDescendantByType( Visual element, Type type )
    {
        if ( element == null )
            return null;
        // Only an exact type match counts. Derived types do not.
        if ( element.GetType() == type )
            return element;

        Visual result = null;
        // Applies the template so that templated children exist before they are counted.
        if ( element is FrameworkElement )
            ( element as FrameworkElement ).ApplyTemplate();

        for ( int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount( element ); i++ )
        {
            Visual child = System.Windows.Media.VisualTreeHelper.GetChild( element, i ) as Visual;
            result = GetDescendantByType( child, type );
            // Depth-first, so the first match in child order wins.
            if ( result != null )
                break;
        }
        return result;
    }

    /// <summary>
    /// Looks for a child control within a parent by type
    /// </summary>
    public static Visual GetDescendantByType( Visual element, Type type, string propertyName, object valueToCompare )
    {
        if ( element == null )
            return null;

        if ( element.GetType() == type )
        {
            // The property is looked up by name on the runtime type. The element matches only when
            // its value Equals valueToCompare; a missing property or a null value is skipped.
            PropertyInfo property = element.GetType().GetProperty( propertyName );
            object value = property == null ? null : property.GetValue( element, null );
            if ( value != null && value.Equals( valueToCompare ) )
                return element;
        }

        Visual result = null;
        if ( element is FrameworkElement )
            ( element as FrameworkElement ).ApplyTemplate();

        for ( int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount( element ); i++ )
        {
            Visual child = System.Windows.Media.VisualTreeHelper.GetChild( element, i ) as Visual;
            result = GetDescendantByType( child, type, propertyName, valueToCompare );
            if ( result != null )
                break;
        }

        return result;
    }

    /// <summary>
    /// Looks for a child control within a parent by name
    /// </summary>
    public static object GetDescendantByName( object element, string name )
    {
        // A node that is not a FrameworkElement ends its branch, and nothing beneath it is
        // visited.
        if ( element as FrameworkElement == null )
            return null;
        if ( ( element as FrameworkElement ).Name == name )
            return element;

        object result = null;
        if ( element is FrameworkElement )
            ( element as FrameworkElement ).ApplyTemplate();

        for ( int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount( element as FrameworkElement ); i++ )
        {
            object child = System.Windows.Media.VisualTreeHelper.GetChild( element as FrameworkElement, i );
            result = GetDescendantByName( child, name );
            if ( result != null )
                break;
        }

        return result;
    }

    /// <summary>
    /// Looks for a parent control within a parent by type
    /// </summary>
    public static object FindParentControlOfType( object childObject, System.Type type )
    {
        // The element itself can match, but only by exact type. The walk stops at the first parent
        // that is not a FrameworkElement.
        FrameworkElement control = childObject as FrameworkElement;
        if ( control != null && control.GetType() == type )
            return control;

        if ( control == null )
            return null;
        FrameworkElement controlParent = VisualTreeHelper.GetParent( control ) as FrameworkElement;
        if ( controlParent == null )
            return null;
        if ( controlParent.GetType() == type )
            return controlParent;
        return FindParentControlOfType( controlParent, type );
    }

    public static System.Windows.Window FindParentWindow( FrameworkElement childElement )
    {
        if ( childElement == null )
            return null;
        // The start element itself is not tested. The walk stops at a parent that is not a
        // FrameworkElement.
        FrameworkElement controlParent = VisualTreeHelper.GetParent( childElement ) as FrameworkElement;
        if ( controlParent == null )
            return null;
        if ( controlParent is System.Windows.Window )
            return controlParent as System.Windows.Window;
        return FindParentWindow( controlParent );
    }

    /// <summary>
    /// Looks for a parent control within a parent by name
    /// </summary>
    public static object FindParentControlByName( object childObject, string name )
    {
        FrameworkElement control = childObject as FrameworkElement;
        if ( control != null && control.Name == name )
            return control;

        if ( control == null )
            return null;
        FrameworkElement controlParent = VisualTreeHelper.GetParent( control ) as FrameworkElement;
        if ( controlParent == null )
            return null;
        if ( controlParent.Name == name )
            return controlParent;
        return FindParentControlByName( controlParent, name );
    }

    /// <summary>
    /// Looks for a parent control within a parent by name
    /// </summary>
    public static object FindParentControlOfName( object childObject, string name )
    {
        FrameworkElement control = childObject as FrameworkElement;
        // Matches the simple type name of the element or of its direct base type only.
        if ( control != null && ( control.GetType().Name == name || control.GetType().BaseType.Name == name ) )
            return control;

        if ( control == null )
            return null;
        FrameworkElement controlParent = VisualTreeHelper.GetParent( control ) as FrameworkElement;
        if ( controlParent == null )
            return null;
        if ( controlParent.GetType().Name == name || controlParent.GetType().BaseType.Name == name )
            return controlParent;
        return FindParentControlOfName( controlParent, name );
    }

    static DependencyObject _searchResult;

    /// <summary>
    /// This method tries to find a child that is in the element specified by the name.
    /// </summary>
    private static void FindChildElementByName( DependencyObject obj, string name )
    {
        // A matching element's children are not searched. Siblings still are, so a later match
        // overwrites an earlier one.
        if ( obj == null )
            return;
        //Temp variable to hold value of element at "obj"'s "Name" Property 
        object tempObject = obj.GetValue( FrameworkElement.NameProperty );
        if ( tempObject != null )
        {
            if ( tempObject.ToString().Equals( name ) )
            {
                _searchResult = obj;
                return;
            }
        }
        var chdCount = VisualTreeHelper.GetChildrenCount( obj );
        for ( int index = 0; index < chdCount; index++ )
        {
            FindChildElementByName( VisualTreeHelper.GetChild( obj, index ), name );
        }
    }

    /// <summary>
    /// Worker function for searching for a parent.
    /// </summary>
    /// <param name="child">The element where the serach should start at</param>
    /// <param name="type">The type of the parent we are looking for.</param>
    /// <returns>An untyped parent object. </returns>
    private static DependencyObject SearchForParentType( DependencyObject child, Type type )
    {
        DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent( child );
        if ( parent == null ) // Exit Condition
            return null;
        //If the parent is not already the requested type. Do this.
        if ( !parent.GetType().Equals( type ) && !parent.GetType().BaseType.Equals( type ) )
            parent = SearchForParentType( parent, type ); //Recursive call
        return parent;
    }
}
}
