/*
 * Kinds of entity: the ordinary merging kind and the three bonus eggs (boost, special fish,
 * double income).
 */
using System;

[Serializable]
public enum EntityType
{
    DEFAULT = 0,
    BOOST = 1,
    SPECIAL = 2,
    DOUBLE_INCOME = 3,
}
