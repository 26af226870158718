/*
 * Picks the WPF DataTemplate for a script part by matching its Type string against four fixed
 * names, and falls back to the Empty template otherwise.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuasaNor
{
    public class TemplateSelector:DataTemplateSelector
    {
        public DataTemplate SceneHeader { get; set; }
        public DataTemplate SceneDirection { get; set; }
        public DataTemplate Dialog { get; set; }
        public DataTemplate Transition { get; set; }
        public DataTemplate Empty { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The cast throws when the item is not a ScenePart; a Type outside the four cases,
            // including null, reaches the Empty return.
            ScenePart sp  =(ScenePart)item ;
            {
                switch (sp.Type)
                {
                    case "Scene Header":
                        return SceneHeader;
                    case "Stage Direction":
                        return SceneDirection;
                    case "Dialog" :
                        return Dialog;
                        case "Transition":
                        return Transition;
                      
                }
            }
            return Empty ;
        }
    }
}
