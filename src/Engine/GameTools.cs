/*
 * Static helpers for the game client. They cover scene raycasts and NavMesh queries that turn a
 * rough position into a grounded or reachable one, and NGUI hit tests and time-scale control. They
 * also release a GameObject's materials and atlases before destroying it, and format durations,
 * elapsed periods, character widths and Chinese numerals. The walkable-point searches first ground
 * a point with GetHitPositionInScene, then run NavMesh.CalculatePath into one static NavMeshPath
 * that each of them overwrites. A raycast miss is returned as a vector whose parts are all
 * float.MaxValue, which CheckValidVector3 detects. Cameras, pause flags and the two release hooks
 * are public static fields that other code sets.
 */
using System;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Engine.TableTool;

namespace Engine
{
    public class GameTools
    {
        /// <summary>
        /// Optional hook that Destroy calls instead of ReleaseMaterials; when it is set, the
        /// default material cleanup does not run at all.
        /// </summary>
        public static Action<GameObject> ReleaseMaterialsCall;


        public delegate bool IsDependAtlas(string atlasName);

        /// <summary>
        /// ReleaseTextures passes it an atlas name, and a false result lets that atlas be
        /// destroyed; while this is null, no atlas is destroyed.
        /// </summary>
        public static IsDependAtlas isDependAtlasFunc;

        public static Camera mainCamera;

        public static Camera uiCamera;

        public static Camera hudCamera;

        public static IShakeCamera shakeCamera;

        /// <summary>
        /// Scratch buffer reused by TransBitMap and cleared at the start of each call, so calls to
        /// TransBitMap must not overlap.
        /// </summary>
        private static StringBuilder result = new StringBuilder();

        public static bool isPause = false;
        /// <summary>
        /// IsOnUI returns this flag when a UI camera exists but the NGUI raycast hits nothing.
        /// </summary>
        public static bool isPressUI = false;

        /// <summary>
        /// Single path buffer shared by GetAngleWalkablePoint and GetLineWalkablePoint; each
        /// CalculatePath overwrites it.
        /// </summary>
        private static NavMeshPath path = new NavMeshPath();

        /// <summary>
        /// Indexed by a digit's place counted from the right (0 is the ones place, which adds no
        /// unit); 十百千 repeat every four places, with 万 at 4, 亿 at 8 and 万 again at 12, so place 5
        /// gives the 十 of 十万.
        /// </summary>
        private static string[] numberUnits = new string[] { string.Empty, "十", "百", "千", "万", "十", "百", "千", "亿", "十", "百", "千", "万" };
        private static string[] numberArray = new string[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };

        /// <summary>
        /// Turns a layer index into a single-bit mask for Physics queries; layer 8 gives 256.
        /// </summary>
        public static int GetLayerMask(int layer)
        {
            return 1 << layer;
        }
        /// <summary>
        /// 是否点击在了UI上
        /// </summary>
        public static bool IsOnUI(Vector3 mousePos)
        {
            //NGUI
            if (UICamera.currentCamera != null)
            {
                // Ray from the current NGUI camera through the screen point, tested only against
                // the NGUI layer and with no length limit.
                Ray ray = UICamera.currentCamera.ScreenPointToRay(mousePos);
                int layerMask = 1 << LayerMask.NameToLayer("NGUI");
                if (Physics.Raycast(ray, float.MaxValue, layerMask))
                {
                    return true;
                }

                // No NGUI collider lies under the point, so the result falls back to isPressUI,
                // which is set elsewhere.
                return isPressUI;
            }
            // Without a current UI camera, the point never counts as being on the UI.
            return false;
        }

        public static bool CheckValidVector3(Vector3 vec3)
        {
            // Only x is tested because the miss value sets every part to float.MaxValue; a real
            // point whose x had that value would also read as invalid.
            return vec3.x != float.MaxValue;
        }

        /// <summary>
        /// 是否射中了场景里的物体  
        /// 排除层： SceneLayer
        /// </summary>
        public static bool IsHitSomeThingInScene(Vector3 start, Vector3 end)
        {
            Vector3 directionVec3 = end - start;
            Vector3 dirNor = directionVec3.normalized;
            int layerMaskExclude = GetLayerMask(LayerMask.NameToLayer("SceneLayer"));
            // Inverting the SceneLayer bit makes the ray hit every layer except SceneLayer.
            layerMaskExclude = ~layerMaskExclude;

            Ray ray = new Ray(start, dirNor);

            // The ray is limited to the start-to-end distance, so only hits on that segment count;
            // the direction is normalized because Raycast takes the length as a separate argument.
            if (Physics.Raycast(ray, directionVec3.magnitude, layerMaskExclude))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 得到从start到end射线所射中的场景的可行走区域的第一个点
        /// 包含层： SceneWalkable
        /// 
        /// 如果没有射中点，返回(float.maxValue, float.maxValue, float.maxValue)，可以通过GameTools.CheckValidVector3()函数检查射中的点是否有效
        /// </summary>
        public static Vector3 GetHitSomeThingInScene(Vector3 start, Vector3 end)
        {
            Vector3 directionVec3 = end - start;
            Vector3 dirNor = directionVec3.normalized;

            int layerMaskInclude = GetLayerMask(LayerMask.NameToLayer("SceneWalkable"));

            Ray ray = new Ray(start, dirNor);
            RaycastHit hitinfo;
            // Unlike IsHitSomeThingInScene, only the SceneWalkable layer can be hit, and the first
            // hit point along the segment is returned.
            if (Physics.Raycast(ray, out hitinfo, directionVec3.magnitude, layerMaskInclude))
            {
                return hitinfo.point;
            }

            return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        }

        /// <summary>
        /// 获取startPos从上到下，射中的第一个场景的可行走区域的点
        /// 如果失败，则返回(float.MaxValue, float.MaxValue, float.MaxValue)
        /// </summary>
        public static Vector3 GetHitPositionInScene(Vector3 startPos)
        {
            int layerMask = GetLayerMask(LayerMask.NameToLayer("SceneWalkable"));
            // The ray starts a million units above the point and casts straight down with no
            // length limit, so it finds the topmost walkable surface at that x and z even when the
            // given y is below ground.
            Ray ray = new Ray(startPos + 1000000 * Vector3.up, Vector3.down);
            RaycastHit hitinfo;
            if (Physics.Raycast(ray, out hitinfo, float.MaxValue, layerMask))
            {
                return hitinfo.point;
            }

            return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        }

        public static Vector3 GetHitPositionInScene(float x, float z)
        {
            // y is set to 0 because the downward ray starts far above the point anyway.
            return GetHitPositionInScene(new Vector3(x, 0, z));
        }

        /// <summary>
        /// 设置Time.timeScale的值
        /// </summary>
        public static void SetTimeScale(float value)
        {
            // PauseGame sets 0 and ResumeGame sets 1; both go through this method.
            Time.timeScale = value;
        }

        public static void ResumeGame()
        {
            SetTimeScale(1f);
        }

        public static void PauseGame()
        {
            SetTimeScale(0f);
        }

        /// <summary>
        /// 获取points可走的点
        /// </summary>
        public static Vector3 GetAngleWalkablePoint(Vector3 startPoint, Vector3 forward, float radius, float halfForwardAngle = 90)
        {
            // Grounding the start means each path runs between points on the walkable surface.
            startPoint = GetHitPositionInScene(startPoint);

            Quaternion rotation = Quaternion.identity;
            // Sweeps yaw offsets from -halfForwardAngle to +halfForwardAngle in 5-degree steps,
            // starting at the most negative; the default of 90 tries -90, -85, ... 90, which is 37
            // candidates.
            for (float angle = -halfForwardAngle; angle <= halfForwardAngle; angle += 5)
            {
                rotation.eulerAngles = new Vector3(0, angle, 0);
                // Candidate target: forward rotated about world Y and scaled by radius, so forward
                // must be a unit vector for the candidate to lie radius away.
                var to = startPoint + rotation * forward * radius;
                to = GetHitPositionInScene(to);

                NavMesh.CalculatePath(startPoint, to, NavMesh.AllAreas, path);
                // The first angle whose path has any corners is accepted, and its final corner is
                // returned; that corner is where the path ends and can differ from the candidate.
                if (path.corners != null && path.corners.Length > 0)
                {
                    return path.corners[path.corners.Length - 1];
                }
            }

            // When no angle produces a path, the grounded start itself is returned.
            return startPoint;
        }

        /// <summary>
        /// 获取targetPos往forward方向偏angle度的点
        /// </summary>
        public static Vector3 GetDestinationByTarget(Vector3 targetPos,
            Vector3 forward, float justAngle, float dist)
        {
            // Rotates forward about world up by justAngle degrees with no grounding or NavMesh
            // check; forward (0,0,1), justAngle 90 and dist 2 give targetPos + (2,0,0).
            var rot = Quaternion.AngleAxis(justAngle, Vector3.up);
            var finalTargetPos = targetPos + rot * forward * dist; //近战npc移动的目标点

            return finalTargetPos;
        }

        /// <summary>
        /// 获取curPos位置沿着dir方向可走的点
        /// </summary>
        public static Vector3 GetLineWalkablePoint(Vector3 curPos, Vector3 dir, float dist, float targetRadius, float gap = 0.5f)
        {
            // A gap of zero or less would never advance the loop, so it is rejected and curPos is
            // returned as given, without grounding.
            if (gap <= 0)
            {
                Logger.Log("GetLineWalkablePoint gap 参数必须大于0");
                return curPos;
            }
            path.ClearCorners();
            curPos = GetHitPositionInScene(curPos);

            Vector3 to;
            Vector3 center = curPos;
            // Samples every gap along dir from 0 to dist inclusive, each pushed out by
            // targetRadius; dist 2 with gap 0.5 gives offsets 0, 0.5, 1, 1.5 and 2, each plus
            // targetRadius.
            for (float i = 0; i <= dist; i += gap)
            {
                to = curPos + dir * (i + targetRadius);
                to = GetHitPositionInScene(to);

                NavMesh.CalculatePath(curPos, to, NavMesh.AllAreas, path);
                // A sample whose path has no corners is skipped, and the walk goes on to the next
                // sample.
                if (path.corners != null && path.corners.Length > 0)
                {

                    var last = path.corners[path.corners.Length - 1];
                    // The path reaches the sample when its end matches it in x and z (y is not
                    // compared); the sample then becomes the best point so far.
                    if (Mathf.Approximately(to.x, last.x) && Mathf.Approximately(to.z, last.z))
                    {
                        center = to;
                    }
                    else
                    {
                        // The first sample whose path ends elsewhere stops the walk; the last
                        // reachable sample is returned, or the grounded curPos if none was
                        // reachable.
                        return center;
                    }
                }
            }

            return center;
        }

        public static bool IsNavMeshWalkablePoint(Vector3 point)
        {
            // Search radius around the point: the point counts as walkable only if the NavMesh
            // lies within this distance.
            const float LIKE_VECTOR3_DIST = 0.1f;

            // Mask that holds only the bit of the area named Default.
            int MASK = 1 << NavMesh.GetNavMeshLayerFromName("Default");

            NavMeshHit navMeshHit;
            if (NavMesh.SamplePosition(point, out navMeshHit, LIKE_VECTOR3_DIST, MASK))
                return true;
            return false;
        }

        /// <summary>
        /// 获取圆心circlePos，半径为radius的一个圆，在圆内随机可走点
        /// </summary>
        public static Vector3 GetRamdomWalkablePointInCircle(Vector3 circlePos, float radius)
        {
            var v = circlePos;
            // Uniform random offset inside a disc of the given radius, applied on the XZ plane; y
            // stays at circlePos.y.
            Vector2 d = Random.insideUnitCircle * radius;
            v.x += d.x;
            v.z += d.y;
            return v;
        }

        /// <summary>
        /// 在圆心centerPos，半径为radius的圆内随机一个方向，
        /// 获取centerPos沿该方向的可走点
        /// </summary>
        public static Vector3 GetRamdomWalkablePointInCircle(Vector3 centerPos,
            float radius, Vector3 exceptCenter, float exceptRadius)
        {
            var v = centerPos;
            Vector2 d = Random.insideUnitCircle * radius;
            v.x += d.x;
            v.z += d.y;

            // Only the direction of the random offset is kept; GetAngleWalkablePoint then searches
            // radius along it with its default sweep of plus or minus 90 degrees, so the result
            // can lie away from that direction.
            var dir = (v - centerPos).normalized;

            return GetAngleWalkablePoint(centerPos, dir, radius);

        }



        /// <summary>
        /// 删除一个go，同时删除所有引用的材质球球记得调用
        /// </summary>
        public static void Destroy(GameObject go)
        {
            // Material and atlas cleanup runs while go and its children still exist; after that,
            // NGUITools.Destroy removes the object.
            if (ReleaseMaterialsCall != null)
            {
                ReleaseMaterialsCall(go);
            }
            else
            {
                ReleaseMaterials(go);
            }

            ReleaseTextures(go);

            NGUITools.Destroy(go);
        }

        /// <summary>
        /// 由于 用atlas替换，如果原来sprite指向atlas， 需要删掉
        /// </summary>
        public static void ReleaseTextures(GameObject go)
        {
            if (go != null)
            {
                // Inactive children are included because of the true argument.
                foreach (var uisprite in go.GetComponentsInChildren<UISprite>(true))
                {
                    if (uisprite.atlas != null)
                    {
                        if (isDependAtlasFunc != null && !isDependAtlasFunc(uisprite.atlas.name))  //不是依赖资源
                            uisprite.atlas.Destroy();
                    }
                }
            }
        }

        public static bool IsPhyOrMag(byte occupation)
        {
            if (occupation == 1 || occupation == 5 || occupation == 6)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 清空go下面所有render的材质球， very important!!!!!!!!!!!
        /// </summary>
        public static void ReleaseMaterials(GameObject go)
        {
            if (go != null)
            {
                // Inactive renderers are included because of the true argument.
                Renderer[] rends = go.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < rends.Length; i++)
                {
                    // Renderer.materials returns this renderer's own material instances, cloning
                    // shared ones on first access, and each instance is destroyed here.
                    foreach (Material mat in rends[i].materials)  //这里是大多数莫名出错的原因
                    {
                        if (mat != null)
                            UnityEngine.Object.Destroy(mat);
                    }
                }
            }
        }

        public static void SetParent(Transform parent, GameObject go)
        {
            var pos = go.transform.localPosition;
            var scale = go.transform.localScale;
            var rot = go.transform.localRotation;

            // Assigning Transform.parent keeps the world pose, which changes the local values;
            // restoring the saved values afterwards keeps go at the same local offset, scale and
            // rotation under the new parent.
            go.transform.parent = parent;

            go.transform.localPosition = pos;
            go.transform.localScale = scale;
            go.transform.localRotation = rot;
        }

        public static int GetCharSize(string str)
        {
            if (str == null || str.Length == 0)
                return 0;
            int len = str.Length;
            int count = len;
            for (int i = 0; i < len; i++)
            {
                // Characters above 128 count as two, so "ab中" gives 4; a character of exactly 128
                // still counts as one.
                if (str[i] > 128)
                    count++;
            }
            return count;
        }

        public static string parseTimeSeconds(uint t, bool showHour = false, bool onlyDay = false)
        {
            string str = string.Empty;
            uint day, hour, min, sec;
            // The largest unit present picks the branch, and each smaller unit is the remainder
            // after the larger ones; at a day or more the result looks like 1天02:00:05, with the
            // day count not padded.
            if (t >= ClientTimer.SECOND_PER_DAY)
            {
                day = t / ClientTimer.SECOND_PER_DAY;
                hour = t % ClientTimer.SECOND_PER_DAY / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_DAY % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_DAY % ClientTimer.SECOND_PER_HOUR % ClientTimer.SECOND_PER_MIN;
                // day is at least 1 in this branch, so onlyDay alone decides whether the short
                // 大于N天 form is used.
                if (onlyDay && day > 0)
                    str = "大于" + day + "天";
                else
                    str = day + "天" + hour.ToString("d2") + ":" + min.ToString("d2") + ":" + sec.ToString("d2");
            }
            else if (t >= ClientTimer.SECOND_PER_HOUR)
            {
                hour = t / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_HOUR % ClientTimer.SECOND_PER_MIN;
                str = hour.ToString("d2") + ":" + min.ToString("d2") + ":" + sec.ToString("d2");
            }
            else if (t >= ClientTimer.SECOND_PER_MIN)
            {
                min = t / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_MIN;
                // showHour only matters below an hour, where it adds a 00: hour field; two minutes
                // five seconds gives 02:05, or 00:02:05 with showHour.
                if (showHour)
                    str = "00:" + min.ToString("d2") + ":" + sec.ToString("d2");
                else
                    str = min.ToString("d2") + ":" + sec.ToString("d2");
            }
            else
            {
                // Under a minute, 7 seconds gives 00:07, or 00:00:07 with showHour.
                sec = t;
                if (showHour)
                    str = "00:00:" + sec.ToString("d2");
                else
                    str = "00:" + sec.ToString("d2");
            }
            return str;
        }

        public static string parseTimeSecondsText(int t)
        {
            string str = string.Empty;
            int day, hour, min, sec;
            // Splits the time like parseTimeSeconds, but writes unit words, pads nothing and keeps
            // seconds in every branch; one hour and five seconds gives 1时0分5秒.
            if (t >= ClientTimer.SECOND_PER_DAY)
            {
                day = t / ClientTimer.SECOND_PER_DAY;
                hour = t % ClientTimer.SECOND_PER_DAY / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_DAY % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_DAY % ClientTimer.SECOND_PER_HOUR % ClientTimer.SECOND_PER_MIN;

                str = day + "天" + System.Convert.ToString(hour) + "时" + System.Convert.ToString(min) + "分" + System.Convert.ToString(sec) + "秒";
            }
            else if (t >= ClientTimer.SECOND_PER_HOUR)
            {
                hour = t / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_HOUR % ClientTimer.SECOND_PER_MIN;
                str = System.Convert.ToString(hour) + "时" + System.Convert.ToString(min) + "分" + System.Convert.ToString(sec) + "秒";
            }
            else if (t >= ClientTimer.SECOND_PER_MIN)
            {
                min = t / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_MIN;
                str = System.Convert.ToString(min) + "分" + System.Convert.ToString(sec) + "秒";
            }
            else
            {
                sec = t;
                str = System.Convert.ToString(sec) + "秒";
            }
            return str;
        }

        //时分秒
        public static string parseTimeSecondsTextII(uint t)
        {
            string str = string.Empty;
            uint day, hour, min, sec;
            // At a day or more the seconds are dropped (1天02时00分); below a day the hours are
            // always shown and padded even when zero, so 90 seconds gives 00时01分30秒.
            if (t >= ClientTimer.SECOND_PER_DAY)
            {
                day = t / ClientTimer.SECOND_PER_DAY;
                hour = t % ClientTimer.SECOND_PER_DAY / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_DAY % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                str = day + "天" + hour.ToString("d2") + "时" + min.ToString("d2") + "分";
            }
            else
            {
                hour = t / ClientTimer.SECOND_PER_HOUR;
                min = t % ClientTimer.SECOND_PER_HOUR / ClientTimer.SECOND_PER_MIN;
                sec = t % ClientTimer.SECOND_PER_HOUR % ClientTimer.SECOND_PER_MIN;
                str = hour.ToString("d2") + "时" + min.ToString("d2") + "分" + sec.ToString("d2") + "秒";
            }

            return str;
        }

        public static string parsePeriodSeconds(uint t)
        {
            string str = string.Empty;
            uint time;
            // Thresholds are checked from largest to smallest and the count is floored, so an age
            // is shown only in its biggest unit; the first two limits are literal second counts
            // labelled as years and months.
            if (t >= 31536000u)
            {
                time = t / 31536000u;
                str = time + "年前";
            }
            else if (t >= 2592000u)
            {
                time = t / 2592000u;
                str = time + "个月前";
            }
            else if (t >= ClientTimer.SECOND_PER_DAY)
            {
                time = t / ClientTimer.SECOND_PER_DAY;
                str = time + "天前";
            }
            else if (t >= ClientTimer.SECOND_PER_HOUR)
            {
                time = t / ClientTimer.SECOND_PER_HOUR;
                str = time + "小时前";
            }
            else if (t >= ClientTimer.SECOND_PER_MIN)
            {
                time = t / ClientTimer.SECOND_PER_MIN;
                str = time + "分钟前";
            }
            else
            {
                // Any age under a minute gets this fixed word with no number.
                str = "刚才";
            }
            return str;
        }

        public static bool IsLike(float a, float b)
        {
            float dist = Mathf.Abs(a - b);
            // Absolute tolerance of 0.001, inclusive, whatever the size of the values.
            return dist <= 0.001f;
        }

        public static bool Approximately(Vector3 a, Vector3 b)
        {
            // Each axis is compared on its own, so points within 0.001 on every axis match even
            // when they are about 0.0017 apart.
            return IsLike(a.x, b.x) && IsLike(a.y, b.y) && IsLike(a.z, b.z);
        }
        
        /// <summary>
        /// change string to BitMap 
        /// </summary>
        /// <param name="sourceText">string</param>
        /// <param name="color">colors  ::White,Green,Blue,Red,Yellow,Purple,Orange,Arena</param>
        /// <returns>The bit map string</returns>
        public static string TransBitMap(string sourceText, TextColor color = TextColor.Purple)
        {
            // Empties the shared builder so no output from an earlier call remains.
            result.Remove(0, result.Length);
            char colorChar = '\0';
            char[] charArray = sourceText.ToCharArray();
            // Picks the code that precedes every character; Purple uses '\0', the same value
            // colorChar starts with.
            switch (color)
            {
                case TextColor.White:
                    colorChar = 'w';
                    break;
                case TextColor.Green:
                    colorChar = 'g';
                    break;
                case TextColor.Blue:
                    colorChar = 'b';
                    break;
                case TextColor.Red:
                    colorChar = 'r';
                    break;
                case TextColor.Yellow:
                    colorChar = 'y';
                    break;
                case TextColor.Purple:
                    colorChar = '\0';
                    break;
                case TextColor.Orange:
                    colorChar = 'o';
                    break;
                case TextColor.Arena:
                    colorChar = 'a';
                    break;
            }
            // Each source character becomes a code-and-character pair, so "ab" in Red gives "rarb"
            // and the output is twice as long as the input.
            for (int i = 0; i < charArray.Length; i++)
            {
                result.Append(colorChar);
                result.Append(charArray[i]);
            }
            return System.Convert.ToString(result);
        }

        /// <summary>
        /// 数字类型转换成中文类型
        /// </summary>
        /// <param name="num">待转换的数字</param>
        /// <returns>中文数字</returns>
        public static string GetNumberInChiness(int num)
        {
            // This local builder hides the static result field, so this method never touches
            // TransBitMap's buffer.
            StringBuilder result = new StringBuilder();

            // 11 to 19 are written as 十 plus the ones digit, without a leading 一; 15 becomes 5
            // here and ends up as 十五.
            if (num < 20 && num > 10)
            {
                num -= 10;
                result.Append(numberUnits[1]);
            }

            // Exactly 10 is written as 十 alone.
            if (num == 10)
                return numberUnits[1];

            string strNum = num.ToString();
            bool isAdd = true;

            // Digits are walked from left to right, and strNum.Length - i - 1 is each digit's
            // place, used as the index into numberUnits; for 105 the loop writes 一百, holds back
            // the zero and then writes 零五, giving 一百零五.
            for (int i = 0; i < strNum.Length; i++)
            {
                // Keeps the place index inside numberUnits; a positive int has at most 10 digits,
                // fewer than the 13 units.
                if (strNum.Length - i >= numberUnits.Length)
                    continue;

                // isAdd switches off at the top digit of each four-digit group and back on after a
                // nonzero digit or a second zero in the group; a nonzero digit gets a 零 before it
                // only while isAdd is on.
                if ((strNum.Length - i) % 4 == 0)
                    isAdd = false;
                if (strNum[i].Equals('0'))
                {
                    // A zero at the 万 or 亿 place still writes its unit so that the group is named;
                    // 100005 gives 十万零五.
                    if ((strNum.Length - i - 1) % 4 == 0)
                    {
                        result.Append(numberUnits[strNum.Length - i - 1]);
                    }
                    else if (i > 0)
                    {
                        if (strNum[i - 1].Equals('0') && (strNum.Length - i) % 4 != 0)
                        {
                            isAdd = true;
                        }
                    }
                }
                else
                {
                    if (i > 0)
                    {
                        // Zeros before this digit in the same group become a single 零, so 10005
                        // gives 一万零五.
                        if (strNum[i - 1].Equals('0') && (strNum.Length - i) % 4 != 0 && isAdd)
                        {
                            result.Append(numberArray[0]);
                        }
                    }
                    isAdd = true;
                    // As for 11 to 19, a leading 1 on a 十 position drops its 一. Example: 150000
                    // gives "十五万".
                    if (i > 0 || strNum[i] != '1' || (strNum.Length - 1) % 4 != 1)
                        result.Append(numberArray[int.Parse(strNum[i].ToString())]);
                    // The unit follows the digit; the ones place adds nothing.
                    result.Append(numberUnits[strNum.Length - i - 1]);
                }
            }
            return result.ToString();
        }
        public enum TextColor
        {
            White,
            Green,
            Blue,
            Red,
            Yellow,
            Purple,
            Orange,
            Arena,
        }
    }

}
