/*
 * Switches every IExtShaderUI component below this transform between the Grey and Simple shader
 * types. Setup keeps a cached list of those components and rebuilds it when asked, when it does
 * not exist yet, or when a cached transform has been destroyed. It then applies the chosen type to
 * every entry. FillItems empties the list and refills it by walking the descendants recursively,
 * bounded by _safeCounter.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ColoredAndGrayscaleHelper : MonoBehaviour
{
    private List<ExtShaderUIHolder> _items;
    /// <summary>
    /// Counts the transforms visited in the current walk; FindAllTransforms stops entering new
    /// subtrees once the count exceeds 1000.
    /// </summary>
    private int _safeCounter;
    
    /// <summary>
    /// Установить режим
    /// </summary>
    /// <param name="isGrayscale"></param>
    /// <param name="updateList">Нужно ли обновлять список ? true - обновить, false - проверить и не обновлять</param>
    public void Setup(bool isGrayscale, bool updateList = false)
    {
        if (updateList || _items == null)
        {
            FillItems();
        }
        
        // В случае если updateList == false и _items инициализирован
        if (!updateList && _items != null)
        {
            if (_items.Any(x => !x.isValid)) //если есть невалидный -> список не верен (в списке trasnform-ы которых не существует = сцена обновилась)
            {
                FillItems();
            }
        }

        if (_items == null)
        {
            throw new System.InvalidOperationException("_items == null");
        }
        
        ExtShaderUISprite.EShaderType shType = isGrayscale ? ExtShaderUISprite.EShaderType.Grey : ExtShaderUISprite.EShaderType.Simple;
        
        foreach (ExtShaderUIHolder item in _items)
        {
            item.SetShaderType(shType);
        }
    }

    private void FillItems()
    {
        _safeCounter = 0;
        if (_items == null)
        {
            _items = new List<ExtShaderUIHolder>();
        }
        else
        {
            _items.Clear();
        }

        FindAllTransforms(transform);
    }

    /// <summary>
    /// Children are searched before their parent is checked, so deeper components come first in the
    /// list. The transform given to FillItems is not checked itself. The limit is tested only on
    /// entry: a loop already running still finishes its siblings.
    /// </summary>
    private void FindAllTransforms(Transform srcTransform)
    {
        if (_safeCounter > 1000)
        {
            return;
        }

        foreach (Transform trans in srcTransform)
        {
            if (trans.childCount > 0)
            {
                FindAllTransforms(trans);
            }

            // Unity's bool test treats a destroyed Transform as false, so such entries are
            // skipped.
            if (!trans)
            {
                continue;
            }
            
            if (!trans.gameObject)
            {
                continue;
            }

            var shUI = trans.GetComponent<IExtShaderUI>();

            if (shUI != null)
            {
                _items.Add(new ExtShaderUIHolder()
                {
                    transform = trans,
                    extShaderUI = shUI
                });
            }

            _safeCounter++;
        }
    }

    /// <summary>
    /// Pairs the component with its transform, so the transform's Unity null test can tell when the
    /// component is gone.
    /// </summary>
    private struct ExtShaderUIHolder
    {
        [NotNull] public Transform transform;
        [NotNull] public IExtShaderUI extShaderUI;

        public void SetShaderType(ExtShaderUISprite.EShaderType shaderType)
        {
            if (!isValid)
            {
                return;
            }
            
            extShaderUI.shaderType = shaderType;
        }

        /// <summary>
        /// Uses Transform's implicit bool conversion, which is false once the transform is
        /// destroyed. Setup then rebuilds the list, and SetShaderType skips the entry.
        /// </summary>
        public bool isValid => transform;
    }
}
