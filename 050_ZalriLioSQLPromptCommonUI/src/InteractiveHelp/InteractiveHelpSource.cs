/*
 * Serves help content by looking up the id in the HTML resource table and casting the object it
 * finds to the requested type.
 */
using ZalriLio.Shared.Controls.InteractiveHelp;
using ZalriLio.SQLPrompt.CommonUI.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.InteractiveHelp
{
  internal sealed class InteractiveHelpSource : IHelpSource
  {
    public T GetObject<T>(string id)
    {
      return (T) HtmlResources.ResourceManager.GetObject(id);
    }
  }
}
