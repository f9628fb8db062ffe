# Placeholder for an asset bundle of pieces (missing art), in the AssetBundle stand-in's
# plain-text format: the bundle's name, then one asset a line with its components.
bundle custombuilding.bones
Assets/CustomItems/bone_pile_icon.png Sprite
Assets/CustomItems/bone_pile.prefab Piece WearNTear ZNetView Renderer:bone_mat Renderer:fireplace_ash_quad_glow_surtling
