/*
 * Copies selected public instance property values from one object to another of a different class,
 * using reflection. Each overload first collects the PropertyInfo objects it needs from both types
 * into dictionaries keyed by name. It then loops over the requested names, reading each value from
 * the source and writing it to the target. Two overloads rename through a map whose keys name T
 * properties and whose values name S properties. The third copies properties that have the same
 * name on both types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace dordeDex.Utils
{
    /// <summary>
    /// Both type arguments must be classes. Which overload runs depends on the argument order and
    /// on whether a map or a name list is passed.
    /// </summary>
    public class EntityPropHelper<T, S> where T : class where S:class
    {
        /// <summary>
        /// 两个类将一个类的属性复制到另一个类,如果有相同的属性名及类型
        /// 
        /// 属性名不同而类型相同时，可通过columnMap进行映射(键为T，值为S)
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        public static void CopyProp(T t, S s, Dictionary<string, string> columnMap)
        {
            Type tType = typeof(T);
            Type sType = typeof(S);

            IEnumerable<PropertyInfo> sProperties = sType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> sPropList = sProperties.ToList();
            Dictionary<string, PropertyInfo> sPropDic = new Dictionary<string, PropertyInfo>();
            var keys = columnMap.Keys;
            var values = columnMap.Values;

            // Only S properties whose names appear among the map values are kept. If GetProperties
            // returns two properties with the same name, Add throws.
            sPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (values.Contains(p.Name))
                {
                    sPropDic.Add(p.Name, p);
                }
            });

            IEnumerable<PropertyInfo> tProperties = tType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> tPropList = tProperties.ToList();
            Dictionary<string, PropertyInfo> tPropDic = new Dictionary<string, PropertyInfo>();
            tPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (keys.Contains(p.Name))
                {
                    tPropDic.Add(p.Name, p);
                }
            });

            // Each key is looked up directly, so KeyNotFoundException is thrown if a key has no
            // public instance property on T or its value has none on S. An empty map copies
            // nothing. With {"Id":"UserId"}, t.Id is read and written into s.UserId.
            foreach (var key in keys)
            {
                object val = tPropDic[key].GetValue(t,null);
                // GetValue and SetValue throw if a getter or setter is missing, or if the value
                // cannot be assigned to the target property's type.
                sPropDic[columnMap[key]].SetValue(s, val,null);
            }
        }

        /// <summary>
        /// 将S类的属性复制到T类
        /// 
        /// 属性名不同而类型相同时，可通过columnMap进行映射
        /// </summary>
        /// <param name="s"></param>
        /// <param name="t"></param>
        /// <param name="columnMap"></param>
        public static void CopyProp(S s, T t, Dictionary<string, string> columnMap)
        {
            Type tType = typeof(T);
            Type sType = typeof(S);

            IEnumerable<PropertyInfo> sProperties = sType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> sPropList = sProperties.ToList();
            Dictionary<string, PropertyInfo> sPropDic = new Dictionary<string, PropertyInfo>();
            var keys = columnMap.Keys;
            var values = columnMap.Values;

            sPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (values.Contains(p.Name))
                {
                    sPropDic.Add(p.Name, p);
                }
            });

            IEnumerable<PropertyInfo> tProperties = tType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> tPropList = tProperties.ToList();
            Dictionary<string, PropertyInfo> tPropDic = new Dictionary<string, PropertyInfo>();
            tPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (keys.Contains(p.Name))
                {
                    tPropDic.Add(p.Name, p);
                }
            });

            // Uses the same lookups as the T-to-S overload but in the opposite direction: the S
            // property named by the map value is read, and the T property named by the key is
            // written.
            foreach (var key in keys)
            {
                object val = sPropDic[columnMap[key]].GetValue(s, null);
                tPropDic[key].SetValue(t, val,null);
            }
        }

        /// <summary>
        /// 将T类相同属性复制到S类
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        /// <param name="propNames"></param>
        public static void CopyProp(T t, S s, List<string> propNames)
        {
            Type tType = typeof(T);
            Type sType = typeof(S);

            IEnumerable<PropertyInfo> sProperties = sType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> sPropList = sProperties.ToList();
            Dictionary<string, PropertyInfo> sPropDic = new Dictionary<string, PropertyInfo>();

            // Unlike the map overloads, a single name list filters both types, so each name must
            // exist on both T and S.
            sPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (propNames.Contains(p.Name))
                {
                    sPropDic.Add(p.Name, p);
                }
            });

            IEnumerable<PropertyInfo> tProperties = tType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            List<PropertyInfo> tPropList = tProperties.ToList();
            Dictionary<string, PropertyInfo> tPropDic = new Dictionary<string, PropertyInfo>();
            tPropList.ForEach(p =>
            {
                //判断是否能获取到属性值
                if (propNames.Contains(p.Name))
                {
                    tPropDic.Add(p.Name, p);
                }
            });

            // Names are copied in list order. A name repeated in the list copies the same value
            // again.
            foreach (var propName in propNames)
            {
                object val = tPropDic[propName].GetValue(t, null);
                sPropDic[propName].SetValue(s, val,null);
            }
        }
    }
}
