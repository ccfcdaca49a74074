/*
 * Makes an object flash in Global.HighLightColor by adding a HighlightableObject to it. It first
 * adds a HighlightingEffect to the main camera if the camera lacks one. The remaining methods
 * toggle, stop, retune or remove the flashing.
 */
using System;
using UnityEngine;

namespace WELDAREX.Extand
{
    /// <summary>
    /// 高亮行为
    /// </summary>
    class GameobjectHighLightBehavious : GameobjectBehavious
    {
        private Transform transform;
        private HighlightableObject ho;

        public GameobjectHighLightBehavious(Transform _trans)
        {
            if (!Camera.main.GetComponent<HighlightingEffect>())
            {
                Camera.main.gameObject.AddComponent<HighlightingEffect>();
            }
            transform = _trans;
            // A null transform skips Init and leaves ho null.
            if (transform)
            {
                Init();
            }
        }

        private void Init()
        {
            ho = transform.gameObject.AddComponent<HighlightableObject>();
            // Multiplying a Color by 0.75 scales all four channels, alpha included, so the second
            // flash color is a darker and more transparent version of the first.
            ho.FlashingOn(Global.HighLightColor, Global.HighLightColor * 0.75f);//setting colors and frequency of flashing mode
        }


        public override void ExecuteBehavious(){ }

        public  void Destroy() {
            // Looks the component up again instead of using ho; Unity removes it at the end of the
            // current frame.
            UnityEngine.Object.Destroy(transform.GetComponent<HighlightableObject>());
        }

        public void HightLightOff() {
            ho.FlashingOff();
        }

        internal void EnableHightLight(bool enable)
        {
            if (enable)
            {
                EnableHightLight();
            }
            else
            {
                UnableHightLight();
            }
        }

        public void EnableHightLight() {
            ho.enabled = true;
            ho.FlashingOn();
        }
        public void UnableHightLight()
        {
            ho.enabled = false;
            ho.FlashingOff();
        }

        public void UpdataParam(Color col1,Color col2,float freg) {
            ho.FlashingParams(col1, col2, freg);
        }
    }
}
