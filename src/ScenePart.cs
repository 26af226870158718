/*
 * Holds the text fields of one script element as a bindable object that raises PropertyChanged on
 * every assignment. The content setters set hasChanged when a value really differs, unless
 * tracking was suppressed at construction or App.fileLoading is true. SceneDirection and Dialog
 * hold XAML and are compared by their plain text rather than their markup. A parallel set of Old*
 * properties stores earlier values with no checks at all. Notifications raised while CurrentIndex
 * is 0 also mark App.currentFileGlobals as needing a save, but only when something has subscribed.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Controls;

namespace QuasaNor
{
      public class ScenePart : INotifyPropertyChanged
      {
          public event PropertyChangedEventHandler PropertyChanged;
        
          /// <summary>
          /// Fixed at construction; when true, no content setter ever sets hasChanged.
          /// </summary>
          private bool suppressUR;
          private string type;
          private string sceneHeader;
          private string sceneNumber;
          private string location;
          private string tod;
          private string actstart;
          private string sceneDirection;
          private string characterName;
          private string dialog;
          private string transition;
          /// <summary>
          /// Within this class it is read only by onPropertyChanged, where index 0 decides whether
          /// a notification marks the file for saving.
          /// </summary>
          private int currentIndex;
          /// <summary>
          /// Set to true by the content setters; nothing in this class resets it except an explicit
          /// HasChanged assignment.
          /// </summary>
          private bool hasChanged;
          private bool isNew;
          /// <summary>
          /// The Old* fields are plain stored values; setting a current property never fills them.
          /// </summary>
          private string oldType;
          private string oldSceneHeader;
          private string oldLocation;
          private string oldTOD;
          private string oldSceneNumber;
          private string oldActStart;
          private string oldSceneDirection;
          private string oldCharacterName;
          private string oldDialog;
          private string oldTransition;

          /// <summary>
          /// Returns the text between the first occurrence of tag and the first occurrence of its
          /// closing form, or "Error" when source is null or either marker is missing.
          /// </summary>
          private String getTag(String source, String tag)
          {
              if (source == null) { return "Error";}
              // The closing tag replaces the first character of tag with "</", so tag is expected
              // to start with "<"; a null tag throws here.
              String closingTag = "</" + tag.Substring(1);
              if (source.Contains(tag) && source.Contains(closingTag))
              {
                  // The length works out because the closing tag is one character longer than tag:
                  // for source "<a>xy</a>" and tag "<a>", the start is 0 + 3 and the length is 5 -
                  // 0 - 4 + 1 = 2, giving "xy".
                  String resultString = source.Substring(source.IndexOf(tag)+ tag.Length,source.IndexOf(closingTag) - source.IndexOf(tag)- closingTag.Length + 1);
                  return resultString;
              }
              return "Error";
              
          }

          /// <summary>
          /// Default construction leaves tracking on, so real edits mark hasChanged.
          /// </summary>
          public ScenePart()
          {
              this.suppressUR = false;
          }

          /// <summary>
          /// Passing true builds an object whose setters never mark hasChanged.
          /// </summary>
          public ScenePart(Boolean suppressUndoRedo)
          {
              this.suppressUR = suppressUndoRedo;
          }

          /// <summary>
          /// Raises PropertyChanged and then may set NeedsSave on App.currentFileGlobals, which
          /// must be non-null at that point; with no subscribers neither step happens.
          /// </summary>
          public void onPropertyChanged(PropertyChangedEventArgs e)
          {
              if (PropertyChanged != null)
              {
                  PropertyChanged(this, e);
                  if (this != null)
                  {
                      // The index is read after the handlers have run, so it is the value at that
                      // moment that decides whether this notification marks the file.
                      if (this.CurrentIndex == 0) 
                      {
                          FileGlobals fileGlobals = App.currentFileGlobals;
                          fileGlobals.NeedsSave = true;
                      }
                  }
               }
          }
          
          public string Type
          {
              
              get
              {
                  return type;
              }
              
              set
              { 
                  // A change is marked only when tracking is on, the new value differs by string
                  // equality and no file is loading; the field is assigned and the notification
                  // raised in every case.
                  if(!this.suppressUR && this.type != value){if(!App.fileLoading){this.hasChanged = true;}}  
                  type = value;
                  onPropertyChanged(new PropertyChangedEventArgs("Type"));
              }
          }

          public string SceneHeader
          {
              get
              {
                  return sceneHeader;
              }
              set
              {
                  if(!this.suppressUR && this.sceneHeader != value){if(!App.fileLoading){this.hasChanged = true;}}
                  sceneHeader = value;
                  onPropertyChanged(new PropertyChangedEventArgs("SceneHeader"));
              }
          }

          public string SceneNumber
          {
              get
              {
                  return sceneNumber;
              }
              set
              {
                  if (!this.suppressUR && this.sceneNumber != value){if(!App.fileLoading){this.hasChanged = true;}}
                  sceneNumber = value;
                  onPropertyChanged(new PropertyChangedEventArgs("SceneNumber"));
              }
          }

          public string Location
          {
              get
              {
                  return location;
              }
              set
              {
                  if (!this.suppressUR && this.location != value) { if(!App.fileLoading){this.hasChanged = true;}}
                  location = value;
                  onPropertyChanged(new PropertyChangedEventArgs("Location"));
              }
          }

          public string TOD
          {
              get
              {
                  return tod;
              }
              set
              {
                  if (!this.suppressUR && this.tod != value) { if(!App.fileLoading){this.hasChanged = true;}}
                  tod = value;
                  onPropertyChanged(new PropertyChangedEventArgs("TOD"));
              }
          }

          public string ActStart
          {
              get
              {
                  return actstart;
              }
              set
              {
                  if (!this.suppressUR && this.actstart != value) { if(!App.fileLoading){this.hasChanged = true;}}
                  actstart = value;
                  onPropertyChanged(new PropertyChangedEventArgs("ActStart"));
              }
          }

          public string SceneDirection
          {
              get
              {
                  return sceneDirection;
              }
              set
              {

                  if (!this.suppressUR) { 
                  if (!App.fileLoading)
                  {
                      // Both the current and new values are parsed as XAML into throwaway
                      // RichTextBox documents so only their plain text is compared; a
                      // formatting-only edit, such as making a word bold, does not set hasChanged.
                      // As WPF controls, these need an STA thread.
                      RichTextBox container1 = new RichTextBox();
                      RichTextBox container2 = new RichTextBox();
                      // When the old value is null, as on a first assignment, no comparison is
                      // made and hasChanged stays as it was; otherwise value must not be null,
                      // because Encoding.GetBytes rejects null.
                      if (this.sceneDirection != null)
                      {
                          using (System.IO.MemoryStream xamlStream1 = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(this.sceneDirection)))
                          {
                              System.Windows.Documents.TextRange xamlRange1 = new System.Windows.Documents.TextRange(container1.Document.ContentStart, container1.Document.ContentEnd);
                              xamlRange1.Load(xamlStream1, System.Windows.DataFormats.Xaml);
                          }
                          using (System.IO.MemoryStream xamlStream2 = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(value)))
                          {
                              System.Windows.Documents.TextRange xamlRange2 = new System.Windows.Documents.TextRange(container2.Document.ContentStart, container2.Document.ContentEnd);

                              xamlRange2.Load(xamlStream2, System.Windows.DataFormats.Xaml);
                          }


                          System.Windows.Documents.TextRange t1 = new System.Windows.Documents.TextRange(container1.Document.ContentStart, container1.Document.ContentEnd);
                          System.Windows.Documents.TextRange t2 = new System.Windows.Documents.TextRange(container2.Document.ContentStart, container2.Document.ContentEnd);
                          // Plain string inequality is used, so differences in case or whitespace
                          // within the text still count as a change.
                          if (t1.Text != t2.Text) { this.hasChanged = true; }
                      }
                  }
 }
                  // The new value is stored and announced whether or not it differed.
                  this.sceneDirection = value;
                  onPropertyChanged(new PropertyChangedEventArgs("SceneDirection"));
              }
          }

          public string CharacterName
          {
              get
              {
                  return characterName;
              }
              set
              {
                  // Unlike the other setters, this one goes through the HasChanged property, so a
                  // detected change also raises a HasChanged notification.
                  if (!this.suppressUR && this.characterName != value) { if(!App.fileLoading){this.HasChanged = true;}}
                  this.characterName = value;
                  this.onPropertyChanged(new PropertyChangedEventArgs("CharacterName"));
              }
          }

          public string Dialog
          {
              get
              {
                  return dialog;
              }
              set
              {
                  // Uses the same plain-text comparison as SceneDirection: the stored and new XAML
                  // are loaded into separate RichTextBox documents and only their Text is
                  // compared, with no check while the old dialog is null.
                  if (!this.suppressUR) {
                      if (!App.fileLoading){
                      RichTextBox container1 = new RichTextBox();

                      RichTextBox container2 = new RichTextBox();
                      if (this.dialog != null)
                      {
                          using (System.IO.MemoryStream xamlStream1 = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(this.dialog)))
                          {
                              System.Windows.Documents.TextRange xamlRange1 = new System.Windows.Documents.TextRange(container1.Document.ContentStart, container1.Document.ContentEnd);
                              if (xamlStream1 != null)
                              {
                                  xamlRange1.Load(xamlStream1, System.Windows.DataFormats.Xaml);
                              }
                          }
                          using (System.IO.MemoryStream xamlStream2 = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(value)))
                          {
                              System.Windows.Documents.TextRange xamlRange2 = new System.Windows.Documents.TextRange(container2.Document.ContentStart, container2.Document.ContentEnd);

                              xamlRange2.Load(xamlStream2, System.Windows.DataFormats.Xaml);
                          }


                          System.Windows.Documents.TextRange t1 = new System.Windows.Documents.TextRange(container1.Document.ContentStart, container1.Document.ContentEnd);
                          System.Windows.Documents.TextRange t2 = new System.Windows.Documents.TextRange(container2.Document.ContentStart, container2.Document.ContentEnd);
                          if (t1.Text != t2.Text) { this.hasChanged = true;}
                      }
                      }
                  }
                  this.dialog = value;
                  onPropertyChanged(new PropertyChangedEventArgs("Dialog"));
              }
          }

          public string Transition
          {
              get
              {
                  return transition;
              }
              set
              {
                  if (!this.suppressUR && this.transition != value) { if(!App.fileLoading){this.hasChanged = true;}}
                  transition = value;
                  onPropertyChanged(new PropertyChangedEventArgs("Transition"));
              }
          }

        

          /// <summary>
          /// The notification check reads the new value, so setting CurrentIndex to 0 marks the
          /// file for saving when there is a subscriber, while moving it from 0 to 3 does not.
          /// </summary>
          public int CurrentIndex
          {
              get
              {
                  return currentIndex;
              }
              set
              {
                  currentIndex = value;
                  onPropertyChanged(new PropertyChangedEventArgs("CurrentIndex"));
              }

          }

        
          /// <summary>
          /// Setting it raises a notification, which most content setters skip because they write
          /// the field directly; nothing in this class sets it back to false.
          /// </summary>
          public bool HasChanged
          {
              get
              {
                  return hasChanged;
              }
              set
              {
                  hasChanged = value;
                  onPropertyChanged(new PropertyChangedEventArgs("HasChanged"));

              }
          }

          /// <summary>
          /// Plain state that no other member of this class reads or sets.
          /// </summary>
          public bool IsNew
          {
              get
              {
                  return isNew;
              }
              set
              {
                  isNew = value;
                  onPropertyChanged(new PropertyChangedEventArgs("IsNew"));

              }
          }

          /// <summary>
          /// Each Old* setter stores its value without comparison or change tracking, yet it still
          /// notifies and can mark the file for saving.
          /// </summary>
          public string OldType
          {
              get
              {
                  return oldType;
              }
              set
              {
                  oldType = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldType"));
              }
          }

          public string OldSceneHeader
          {
              get
              {
                  return oldSceneHeader;
              }
              set
              {
                  oldSceneHeader = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldSceneHeader"));
              }
          }

          public string OldLocation
          {
              get
              {
                  return oldLocation;
              }
              set
              {
                  oldLocation = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldLocation"));
              }
          }

          public string OldTOD
          {
              get
              {
                  return oldTOD;
              }
              set
              {
                  oldTOD = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldTOD"));
              }
          }

          public string OldSceneNumber
          {
              get
              {
                  return oldSceneNumber;
              }
              set
              {
                  oldSceneNumber = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldSceneNumber"));
              }
          }

          public string OldActStart
          {
              get
              {
                  return oldActStart;
              }
              set
              {
                  oldActStart = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldActStart"));
              }
          }


          public string OldSceneDirection
          {
              get
              {
                  return oldSceneDirection;
              }
              set
              {
                  oldSceneDirection = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldSceneDirection"));
              }
          }

          public string OldCharacterName
          {
              get
              {
                  return oldCharacterName;
              }
              set
              {
                  oldCharacterName = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldCharacterName"));
              }
          }

          public string OldDialog
          {
              get
              {
                  return oldDialog;
              }
              set
              {
                  oldDialog = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldDialog"));
              }
          }

          public string OldTransition
          {
              get
              {
                  return oldTransition;
              }
              set
              {
                  oldTransition = value;
                  onPropertyChanged(new PropertyChangedEventArgs("OldTransition"));
              }
          }
      }

      

    
    

}
